/*
 * Follows the splash screen into the game. A first-time player sees the story and then level one,
 * including on a handheld, both with an expansion file and without mounted storage. A player with
 * a stored last play time goes straight to the main menu.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void FirstTimePlayerGoesThroughTheStoryToLevelOne()
	{
		Start("SplashScreen");

		// The splash screen shows the version, initializes Google Play once and registers a
		// OneSignal handler.
		Assert.Equal("v. " + Settings.VersionNumber, Find<UILabel>("VersionLabel").text);
		Assert.Equal(1, GooglePlay.Initializations);
		Assert.NotNull(OneSignal.Handler);

		Host.Run(1.0f);
		Assert.Equal("StoryScene", Application.loadedLevelName);

		Host.Find("StoryGui").SendMessage("OnClickingContinue");
		Host.Run(1.0f);
		Assert.Equal("DC01_Diner", Application.loadedLevelName);
		Assert.Equal("1", Find<UILabel>("LevelNoLabel").text);
		Assert.True(StartingLevelGui.IsActive);
	}

	[Fact]
	public void OnAHandheldTheStartLoadsTheRegionAtTheExpansionPathAndGoesToLevelOne()
	{
		Handheld();
		Assert.NotNull(Downloader.Instance);
		// The file name is joined to this path by plain concatenation, so the test relies on the
		// returned path ending in a separator.
		string folder = Downloader.GetExpansionFilePath();
		Directory.CreateDirectory(folder);
		File.WriteAllText(folder + "Expansion_1_7.unity", "scene BV11_NuclearDump\nscene BV12_ElectricStation\n");

		Start("SplashScreen");
		Host.Run(1.0f);
		// Region 1 becomes available once the start has read the expansion file, which lists the
		// region's two scenes.
		Assert.True(ExpansionManager.IsRegionAvailable(1));
		Assert.Equal("StoryScene", Application.loadedLevelName);

		Host.Find("StoryGui").SendMessage("OnClickingContinue");
		Host.Run(1.0f);
		Assert.Equal("DC01_Diner", Application.loadedLevelName);
		Assert.DoesNotContain(Host.Log, line => line.StartsWith("Error: Exception"));
	}

	[Fact]
	public void OnAHandheldWithoutMountedStorageTheStartGoesOnToTheStory()
	{
		Handheld();
		// Storage reported as removed must not stop the start or cause an exception to be logged.
		AndroidJavaObject.externalStorageState = "removed";

		Start("SplashScreen");
		Host.Run(1.0f);
		Assert.Equal("StoryScene", Application.loadedLevelName);
		Assert.DoesNotContain(Host.Log, line => line.StartsWith("Error: Exception"));
	}

	[Fact]
	public void ReturningPlayerGoesToTheMainMenu()
	{
		// A stored LastPlay value marks a returning player, and the 7 kills must appear on the
		// main menu.
		PlayerPrefs.SetString("LastPlay", "2026-12-01 10:00:00");
		ProgressManager.IncreaseKillCount(7);

		Start("SplashScreen");
		Host.Run(0.2f);

		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Equal("7", MainMenu.Instance.KillCountLabel.text);
	}
}
