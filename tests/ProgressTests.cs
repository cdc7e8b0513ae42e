/*
 * Checks ProgressManager's saved progress through its public calls. Scores, stars, progress, kills
 * and skins written on one device come back on a new device through GetSerializedData and
 * LoadExternalData, and progress written to disk is read again after a host reset. The other tests
 * cover the clamping of stars and progress, unsaved stars and download gifts, achievement progress
 * that depends on sign-in, and cloud data of an unexpected serialized type, which must be refused.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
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
		// The snapshot is taken after all the writes and before NewDevice, so it holds only the
		// first device's state.
		byte[] cloudData = ProgressManager.GetSerializedData();

		NewDevice();
		Start("MainMenu");
		ProgressManager.Initialize();
		SkinManager.Initialize();
		// Worked number: the 5 unsaved stars on the new device are added to the cloud's 40, which
		// gives the 45 stars and 0 unsaved stars asserted below, and the star counter label shows
		// the merged total.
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
		// Cube was unlocked on the first device and Demon never was, so the merge brings owned
		// skins across without granting others.
		Assert.True(SkinManager.GotSkin(SkinManager.Skins.Cube));
		Assert.False(SkinManager.GotSkin(SkinManager.Skins.Demon));
	}

	[Fact]
	public void SavedProgressIsReadBackAfterARestart()
	{
		ProgressManager.SetScoreForLevel(3, 950);
		ProgressManager.SetNoOfStarsForLevel(3, 2);
		ProgressManager.SetProgress(3);

		// The data path is read before Host.Reset and set again after it, so the reads below look
		// in the same folder the writes above used.
		string dataPath = Application.persistentDataPath;
		Host.Reset();
		Application.persistentDataPath = dataPath;

		Assert.Equal(3, ProgressManager.GetProgress());
		Assert.Equal(950, ProgressManager.GetScoreForLevel(3));
		Assert.Equal(2, ProgressManager.GetNoOfStarsForLevel(3));
	}

	[Fact]
	public void LevelStarsKeepTheBestWithinZeroToThreeAndProgressOnlyGrowsUnlessOverridden()
	{
		// Worked numbers: 2 and then 1 keeps the best, 2; 7 is cut to 3; with the override flag,
		// -4 replaces the best and is raised to 0.
		ProgressManager.SetNoOfStarsForLevel(1, 2);
		ProgressManager.SetNoOfStarsForLevel(1, 1);
		Assert.Equal(2, ProgressManager.GetNoOfStarsForLevel(1));
		ProgressManager.SetNoOfStarsForLevel(1, 7);
		Assert.Equal(3, ProgressManager.GetNoOfStarsForLevel(1));
		ProgressManager.SetNoOfStarsForLevel(1, -4, true);
		Assert.Equal(0, ProgressManager.GetNoOfStarsForLevel(1));

		// Progress follows the same rule: 3 after 5 leaves 5, and only the override flag brings it
		// down to 3.
		ProgressManager.SetProgress(5);
		ProgressManager.SetProgress(3);
		Assert.Equal(5, ProgressManager.GetProgress());
		ProgressManager.SetProgress(3, true);
		Assert.Equal(3, ProgressManager.GetProgress());
	}

	[Fact]
	public void StarsNeverGoNegativeAndUnsavedStarsAndGiftsAreKept()
	{
		// A negative total is stored as 0.
		ProgressManager.SetStars(-5);
		Assert.Equal(0, ProgressManager.GetStars());

		// Negative amounts subtract: 15 and then -10 leaves 5.
		ProgressManager.AddUnsavedStars(15);
		ProgressManager.AddUnsavedStars(-10);
		Assert.Equal(5, ProgressManager.GetUnsavedStars());

		// Gifts are flagged by index, so setting index 2 leaves index 1 unset.
		ProgressManager.SetReceivedDownloadGift(2);
		Assert.True(ProgressManager.HasReceivedDownloadGift(2));
		Assert.False(ProgressManager.HasReceivedDownloadGift(1));
	}

	[Fact]
	public void ThreeStarsAdvanceTheMedalsOnlyWhenSignedIn()
	{
		// The player is not signed in yet, so three stars here must leave the achievement progress
		// empty.
		ProgressManager.SetNoOfStarsForLevel(1, 3);
		Assert.Empty(GooglePlay.AchievementProgress);

		GooglePlay.SignIn();
		// After sign-in, level 2 reaches three stars twice, yet each of the three medals is
		// advanced exactly once, and level 1's earlier three stars are not counted afterwards.
		ProgressManager.SetNoOfStarsForLevel(2, 2);
		ProgressManager.SetNoOfStarsForLevel(2, 3);
		ProgressManager.SetNoOfStarsForLevel(2, 3);

		Assert.Equal(3, GooglePlay.AchievementProgress.Count);
		Assert.Equal(1, GooglePlay.AchievementProgress[GooglePlay.Achievements.MedalOfHonour]);
		Assert.Equal(1, GooglePlay.AchievementProgress[GooglePlay.Achievements.MedalOfExcellence]);
		Assert.Equal(1, GooglePlay.AchievementProgress[GooglePlay.Achievements.MedalOfDivineSkills]);
	}

	[Fact]
	public void CloudDataOfAnUnexpectedTypeIsNotReadIn()
	{
		ProgressManager.SetStars(20);
		ProgressManager.SetProgress(4);
		// The cloud data is built by serializing a Probe with BinaryFormatter, and a Probe is not
		// progress data.
		MemoryStream data = new MemoryStream();
		new BinaryFormatter().Serialize(data, new Probe());

		ProgressManager.LoadExternalData(data.ToArray());

		// Made is still false, so no Probe was rebuilt; the earlier stars and progress stay
		// unchanged and the failure is logged.
		Assert.False(Probe.Made);
		Assert.Equal(20, ProgressManager.GetStars());
		Assert.Equal(4, ProgressManager.GetProgress());
		Assert.Contains(Host.Log, line => line.StartsWith("Loading of data failed!"));
	}

	[Serializable]
	private class Probe
	{
		public static bool Made;

		/// <summary>
		/// BinaryFormatter calls an [OnDeserialized] method once it has filled the object, so Made
		/// turns true only if the loader actually rebuilt a Probe.
		/// </summary>
		[OnDeserialized]
		private void Deserialized(StreamingContext context)
		{
			Made = true;
		}
	}
}
