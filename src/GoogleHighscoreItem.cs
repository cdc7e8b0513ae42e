/*
 * One row of a leaderboard list. Set fills the place, name and score and highlights the row when
 * isMine is true; Hide blanks the three labels.
 */
using UnityEngine;
using System.Globalization;

public class GoogleHighscoreItem : MonoBehaviour
{
	public UILabel		PlaceLabel;
	public UILabel		NameLabel;
	public UILabel		ScoreLabel;
	public UISprite		BackgroundOverlay;
	public UISprite		HighscoreIcon;
	public Color		HighscoreColor;
	
	public void Set(int place, string name, int score, bool isMine)
	{
		PlaceLabel.enabled = true;
		NameLabel.enabled = true;
		ScoreLabel.enabled = true;
		
		PlaceLabel.text = place.ToString() + ".";

		NameLabel.text = name;

		// The invariant format is cloned because the shared instance is read-only. The clone uses
		// space grouping, so 1234567 shows as "1 234 567" on any device locale.
		var numberFormat = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
		numberFormat.NumberGroupSeparator = " ";
		ScoreLabel.text = score.ToString("N0", numberFormat);

		BackgroundOverlay.enabled = isMine;
		HighscoreIcon.enabled = isMine;
		PlaceLabel.color = isMine ? HighscoreColor : Color.white;
	}
	
	/// <summary>
	/// Only the labels are hidden; the overlay and icon keep whatever state the last Set gave them.
	/// </summary>
	public void Hide()
	{
		PlaceLabel.enabled = false;
		NameLabel.enabled = false;
		ScoreLabel.enabled = false;
	}
}
