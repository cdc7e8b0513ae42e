/*
 * Tests single widgets, either built bare through Widget or found in a started scene. It covers
 * label translation, the highscore row, the main menu's counters, input blocker and confirm
 * window, and the pop-in of the stars-added window together with the message broadcast when it
 * closes.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class WidgetTests : GameTest
{
	/// <summary>
	/// Counts OnClosingStarsAddedWindow messages once it is registered with MessagePump.
	/// </summary>
	private class ClosingListener : MonoBehaviour
	{
		public int Closings;

		private void OnClosingStarsAddedWindow()
		{
			Closings++;
		}
	}

	/// <summary>
	/// Creates a new GameObject named after the component type that holds only that component, so
	/// any fields that point to other widgets must be wired by hand.
	/// </summary>
	private static T Widget<T>() where T : Component
	{
		return new GameObject(typeof(T).Name).AddComponent<T>();
	}

	[Fact]
	public void LabelShowsItsKeysTextAndTheCodesKeysAreTranslated()
	{
		// Even with German as the system language, the label must show this text one frame after
		// its key is set.
		Application.systemLanguage = SystemLanguage.German;
		UILabel label = Widget<UILabel>();
		label.gameObject.AddComponent<LabelTranslator>().LabelKey = "OutOfBullets";
		Host.Frame();
		Assert.Equal("Out of bullets!", label.text);

		// After the text is cleared, SetStartupLanguage must fill the label in again.
		label.text = string.Empty;
		Translator.SetStartupLanguage();
		Assert.Equal("Out of bullets!", label.text);

		// These are keys the code looks up itself, plus the name and description ids of skins 0 to
		// 10; each must translate to something other than the key, so a key that comes back
		// unchanged fails the test.
		List<string> keys = new List<string> { "ZombiesEscaped", "AdFreeHeader", "OneHundredStars", "TwoHundredStars", "FiveHundredStars", "KillObjective" };

		for(int i = 0; i < 11; i++)
		{
			keys.Add(SkinManager.GetSkinData((SkinManager.Skins)i).NameId);
			keys.Add(SkinManager.GetSkinData((SkinManager.Skins)i).DescriptionId);
		}

		Assert.All(keys, key => Assert.NotEqual(key, Translator.GetText(key)));
	}

	[Fact]
	public void HighscoreRowHighlightsOnlyThePlayersOwnRow()
	{
		GoogleHighscoreItem row = Widget<GoogleHighscoreItem>();
		row.PlaceLabel = Widget<UILabel>();
		row.NameLabel = Widget<UILabel>();
		row.ScoreLabel = Widget<UILabel>();
		row.BackgroundOverlay = Widget<UISprite>();
		row.HighscoreIcon = Widget<UISprite>();
		row.HighscoreColor = Color.red;

		// Worked example: place 3 shows as "3.", score 1234567 shows as "1 234 567", and the
		// player's own row shows the overlay, the icon and HighscoreColor on the place label.
		row.Set(3, "Ann", 1234567, true);
		Assert.Equal("3.", row.PlaceLabel.text);
		Assert.Equal("Ann", row.NameLabel.text);
		Assert.Equal("1 234 567", row.ScoreLabel.text);
		Assert.True(row.BackgroundOverlay.enabled && row.HighscoreIcon.enabled);
		Assert.Equal(Color.red, row.PlaceLabel.color);

		row.Hide();
		Assert.False(row.PlaceLabel.enabled || row.NameLabel.enabled || row.ScoreLabel.enabled);

		// Set after Hide shows the labels again; a row that is not the player's hides the overlay
		// and icon and resets the colour to white.
		row.Set(4, "Bob", 12, false);
		Assert.True(row.PlaceLabel.enabled && row.NameLabel.enabled && row.ScoreLabel.enabled);
		Assert.False(row.BackgroundOverlay.enabled || row.HighscoreIcon.enabled);
		Assert.Equal(Color.white, row.PlaceLabel.color);
	}

	[Fact]
	public void MainMenuShowsStarsKillsAndConfirmationAndBlocksInput()
	{
		ProgressManager.SetStars(30);
		Start("MainMenu");
		StarBoosterGui stars = StarBoosterGui.Instance;
		Assert.Equal("30", stars.StarCounter.text);
		// SetStars replaces the shown count: 30 plus 5 gives 35, then 12 plus 1 gives 13.
		stars.AddStars(5);
		Assert.Equal("35", stars.StarCounter.text);
		stars.SetStars(12);
		stars.AddStars(1);
		Assert.Equal("13", stars.StarCounter.text);

		ProgressManager.IncreaseKillCount(7);
		MainMenu.Instance.UpdateKillCount();
		Assert.Equal("7", MainMenu.Instance.KillCountLabel.text);

		MainMenu.Instance.ToggleInputBlock(true);
		Assert.True(MainMenu.Instance.InputBlocker.activeSelf);
		MainMenu.Instance.ToggleInputBlock(false);
		Assert.False(MainMenu.Instance.InputBlocker.activeSelf);

		Host.Find("ShopGui").SetActive(true);
		ConfirmBuyWindow confirm = Find<ConfirmBuyWindow>("ConfirmBuyWindow");
		confirm.Show("200 stars");
		Assert.True(confirm.gameObject.activeSelf);
		Assert.Equal("200 stars", confirm.WareLabel.text);
		confirm.OnPressingClose();
		Assert.False(confirm.gameObject.activeSelf);
	}

	[Fact]
	public void StarsAddedWindowPopsInAndItsOkIsBroadcast()
	{
		Start("DC01_Diner");
		GameObject listener = new GameObject("Listener");
		ClosingListener closing = listener.AddComponent<ClosingListener>();
		MessagePump.Instance.Register(listener);

		// One frame into the pop-in the container is still small, and after one second it is at
		// full size.
		Host.Find("GuiManager").SendMessage("OnStarsAddedWithVideo");
		StarsAddedWindow window = Find<StarsAddedWindow>("StarsAddedWindow");
		Host.Frame();
		Assert.InRange(window.ScaleableContainer.localScale.x, 0.01f, 0.5f);
		Host.Run(1.0f);
		Assert.Equal(Vector3.one, window.ScaleableContainer.localScale);

		// Ok hides the window, resets the scale to zero, and the listener receives exactly one
		// closing message.
		window.SendMessage("OnClickingOk");
		Assert.False(window.gameObject.activeSelf);
		Assert.Equal(Vector3.zero, window.ScaleableContainer.localScale);
		Assert.Equal(1, closing.Closings);

		// Opening the window again starts the pop-in from a small scale once more.
		Host.Find("GuiManager").SendMessage("OnStarsAddedWithVideo");
		Host.Frame();
		Assert.InRange(window.ScaleableContainer.localScale.x, 0.01f, 0.5f);
	}
}
