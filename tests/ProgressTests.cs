using UnityEngine;
using Xunit;

public class ProgressTests : GameTest
{
	[Fact]
	public void CloudDataIsWrittenAndMergedBackOnAnotherDevice()
	{
		Start("MainMenu");
		ProgressManager.SetScoreForLevel(1, 1200);
		ProgressManager.SetNoOfStarsForLevel(1, 3);
		ProgressManager.SetScoreForLevel(2, 800);
		ProgressManager.SetNoOfStarsForLevel(2, 1);
		ProgressManager.SetProgress(2);
		ProgressManager.SetStars(40);
		ProgressManager.IncreaseZombiesKilledForLevel(1, 5);
		SkinManager.Initialize();
		SkinManager.UnlockSkin(SkinManager.Skins.Cube);
		byte[] cloudData = ProgressManager.GetSerializedData();

		NewDevice();
		Start("MainMenu");
		ProgressManager.Initialize();
		SkinManager.Initialize();
		ProgressManager.AddUnsavedStars(5);
		ProgressManager.LoadExternalData(cloudData);

		Assert.Equal(2, ProgressManager.GetProgress());
		Assert.Equal(1200, ProgressManager.GetScoreForLevel(1));
		Assert.Equal(3, ProgressManager.GetNoOfStarsForLevel(1));
		Assert.Equal(1, ProgressManager.GetNoOfStarsForLevel(2));
		Assert.Equal(45, ProgressManager.GetStars());
		Assert.Equal(0, ProgressManager.GetUnsavedStars());
		Assert.Equal("45", StarBoosterGui.Instance.StarCounter.text);
		Assert.Equal(5, ProgressManager.GetTotalKillCount());
		Assert.Equal("5", MainMenu.Instance.KillCountLabel.text);
		Assert.True(SkinManager.GotSkin(SkinManager.Skins.Cube));
		Assert.False(SkinManager.GotSkin(SkinManager.Skins.Demon));
	}

	[Fact]
	public void SavedProgressIsReadBackAfterARestart()
	{
		ProgressManager.SetScoreForLevel(3, 950);
		ProgressManager.SetNoOfStarsForLevel(3, 2);
		ProgressManager.SetProgress(3);

		string dataPath = Application.persistentDataPath;
		Host.Reset();
		Application.persistentDataPath = dataPath;

		Assert.Equal(3, ProgressManager.GetProgress());
		Assert.Equal(950, ProgressManager.GetScoreForLevel(3));
		Assert.Equal(2, ProgressManager.GetNoOfStarsForLevel(3));
	}
}
