using UnityEngine;

/// <summary>
/// Victory screen; the stars are worked out and the results saved once in Start, the first frame
/// after Show activates the object.
/// </summary>
public class VictoryScreenGui : MonoBehaviour
{
	#region Fields
	
	public UILabel ScoreLabel;
	public UISprite[] StarSprites;
	
	private GameObject localObject;
	
	private int levelId;
	#endregion
	
	#region Unity methods
	
	/// <summary>
	/// Show runs before Start, so levelId is already set here.
	/// </summary>
	private void Start()
	{
		int stars = CountStars();
		
		SaveResults(stars);
		
		AnalyticsManager.ReportLevelCompleted(levelId, stars);
		GooglePlay.SaveDataToCloud();
		
		ShowResults(stars);
	}
	#endregion
	
	#region Victory
	
	public void Show(int levelId)
	{
		this.levelId = levelId;
		
		if(localObject == null)
			localObject = this.gameObject;
		
		localObject.SetActive(true);
		
		Screen.showCursor = true;
	}
	
	/// <summary>
	/// One star for the win, one when no zombie escaped and one when no shot missed.
	/// </summary>
	private int CountStars()
	{
		int stars = 1;
		
		if(MissionManager.Instance.CurrentEscapes == 0)
			stars++;
		
		if(Player.Instance.ShotsFired <= MissionManager.Instance.Kills)
			stars++;
		
		return stars;
	}
	
	/// <summary>
	/// Only the stars beyond the level's previous best go to the wallet, so replaying a level
	/// cannot earn the same stars twice.
	/// </summary>
	private void SaveResults(int stars)
	{
		int previousStars = ProgressManager.GetNoOfStarsForLevel(levelId);
		// Rounded as the score label rounds it.
		int score = (int)System.Math.Round(Player.Instance.Score, System.MidpointRounding.AwayFromZero);
		
		ProgressManager.SetProgress(levelId);
		
		if(score > ProgressManager.GetScoreForLevel(levelId))
			ProgressManager.SetScoreForLevel(levelId, score);
		
		ProgressManager.SetNoOfStarsForLevel(levelId, stars);
		ProgressManager.IncreaseZombiesKilledForLevel(levelId, MissionManager.Instance.Kills);
		
		int starsGained = stars - previousStars;
		
		if(starsGained > 0)
		{
			int newStars = ProgressManager.GetStars() + starsGained;
			
			ProgressManager.SetStars(newStars);
			StarBoosterGui.Instance.SetStars(newStars);
			
			AnalyticsManager.ReportWalletIncrease(starsGained, "LevelCompleted");
			
			if(!GooglePlay.IsSignedIn)
			{
				ProgressManager.AddUnsavedStars(starsGained);
			}
		}
	}
	
	private void ShowResults(int stars)
	{
		ScoreLabel.text = Player.Instance.Score.ToString("0");
		
		// Enables the first stars sprites and disables the rest.
		for(int i = 0; i < StarSprites.Length; i++)
		{
			StarSprites[i].enabled = i < stars;
		}
	}
	#endregion
}
