using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// Save data kept in PlayerPrefs. levelData caches score and stars per level, with index i holding
/// level i + 1.
/// </summary>
public static class ProgressManager 
{
	private class LevelData
	{
		public int Score;
		public int Stars;

		public LevelData()
		{}

		public LevelData(int score, int stars)
		{
			Score = score;
			Stars = stars;
		}
		
	}

	// Only lets the saved ints and bools through when reading cloud data
	private sealed class PrimitiveBinder : SerializationBinder
	{
		public override System.Type BindToType(string assemblyName, string typeName)
		{
			if (typeName == "System.Int32")
			{
				return typeof(int);
			}

			if (typeName == "System.Boolean")
			{
				return typeof(bool);
			}

			// Any other type aborts the load, and the catch below reports it.
			throw new SerializationException("Unexpected type in saved data: " + typeName);
		}
	}

	private static List<LevelData> levelData = new List<LevelData>();

	/// <summary>
	/// Appends entries for levels 1..Progress. Calling it twice would duplicate them.
	/// </summary>
	public static void Initialize()
	{
		int length = GetProgress();
		levelData.Capacity = length;

		for (int i = 0; i < length; i++)
		{
			levelData.Add(new LevelData(GetScoreForLevel(i + 1), GetNoOfStarsForLevel(i + 1)));
		}
	}
	
	/// <summary>
	/// The read order must match GetSerializedData: level count, a score/stars pair per level,
	/// wallet, kill count, skin count, then one flag per skin.
	/// </summary>
	public static void LoadExternalData(byte[] loadedData)
	{
		if (loadedData == null)
		{
			return;
		}
		
		using (MemoryStream ms = new MemoryStream(loadedData))
		{
			try
			{
				BinaryFormatter bin = new BinaryFormatter();
				bin.Binder = new PrimitiveBinder();
				
				int length = (int)bin.Deserialize(ms);
				// Cloud values overwrite the cache at the same index. Local levels beyond the
				// cloud count are kept.
				for (int i = 0; i < length; i++)
				{
					// If the level already exists, preserve it
					// (only in cases where the user deletes the Application Data (but still have data on the google servers))
					if (levelData.Count > i)
					{
						levelData[i].Score = (int)bin.Deserialize(ms);
						levelData[i].Stars = (int)bin.Deserialize(ms);
					}
					else
					{
						int score = (int)bin.Deserialize(ms);
						int levelStars = (int)bin.Deserialize(ms);
						levelData.Add(new LevelData(score, levelStars));
					}
				}

				// Written with override set, so cloud stars can lower local ones.
				for (int i = 0; i < levelData.Count; i++)
				{
					SetScoreForLevel(i + 1, levelData[i].Score);
					SetNoOfStarsForLevel(i + 1, levelData[i].Stars, true);
				}

				// Progress becomes the cache length, even if it was higher before.
				SetProgress(levelData.Count, true);

				int stars = (int)bin.Deserialize(ms);

				// Example: a cloud wallet of 300 plus 100 unsaved becomes 400, and the unsaved
				// count resets to 0.
				stars += GetUnsavedStars();
				SetStars(stars);
				StarBoosterGui.Instance.SetStars(stars);
				SetUnsavedStars(0);

				int killCount = (int)bin.Deserialize(ms);
				SetKillCount(killCount);

				if (MainMenu.Instance != null)
				{
					MainMenu.Instance.UpdateKillCount();
				}

				int skinLength = (int)bin.Deserialize(ms);

				for (int i = 0; i < skinLength; i++)
				{
					bool hasSkin = (bool)bin.Deserialize (ms);

					if (hasSkin)
					{
						SkinManager.UnlockSkin((SkinManager.Skins)i);
					}
				}

				MessagePump.Instance.SendMsg("OnProgressUpdated", null); // Used to update the Stats widget
				GooglePlay.SaveDataToCloud(); // Save the updated data to cloud
			}
			catch (System.Exception e)
			{
				// A failure partway leaves every earlier step applied.
				Debug.Log ("Loading of data failed! " + e.Message);
			}
			finally
			{
				ms.Close();
			}
		}
	}

	public static byte[] GetSerializedData()
	{
		byte[] serializedData = null;

		using (MemoryStream ms = new MemoryStream())
		{
			BinaryFormatter bin = new BinaryFormatter();
			
			// Get level info
			bin.Serialize(ms, levelData.Count);
			
			for (int i = 0; i < levelData.Count; i++)
			{
				bin.Serialize(ms, levelData[i].Score);
				bin.Serialize(ms, levelData[i].Stars);
			}

			// Get wallet
			bin.Serialize(ms, GetStars());

			// Get kill count
			bin.Serialize(ms, GetTotalKillCount());

			// Fixed count written into the data. The reader loops over the stored value.
			int numberOfSkins = 11;

			bin.Serialize(ms, numberOfSkins);

			for (int i = 0; i < numberOfSkins; i++)
			{
				bin.Serialize(ms, SkinManager.GotSkin((SkinManager.Skins)i));
			}
			
			serializedData = ms.ToArray();

			ms.Close();
		}

		return serializedData;
	}

	/// <summary>
	/// Gets the no of stars on a particular mission.
	/// </summary>
	/// <returns>The no of starts.</returns>
	/// <param name="level">Mission level</param>
	public static int GetNoOfStarsForLevel(int level)
	{
		return PlayerPrefs.GetInt("LevelStars_" + level);
	}
	
	/// <summary>
	/// Sets no of stars for a mission, if new no of stars is higher than earlier no of stars.
	/// </summary>
	/// <param name="level">Mission level</param>
	/// <param name="stars">No of stars</param>
	public static void SetNoOfStarsForLevel(int level, int stars, bool overrideProgress = false)
	{
		// Stars are always kept within 0..3.
		stars = Mathf.Clamp(stars, 0, 3);

		int currentStars = PlayerPrefs.GetInt("LevelStars_" + level);
		
		if (!overrideProgress && stars <= currentStars)
		{
			return;
		}

		PlayerPrefs.SetInt("LevelStars_" + level, stars);

		// Report mission achieved achievements if available
		if (stars == 3 && GooglePlay.IsSignedIn)
		{
			GooglePlay.IncreaseAchievementProgress (GooglePlay.Achievements.MedalOfHonour);
			GooglePlay.IncreaseAchievementProgress (GooglePlay.Achievements.MedalOfExcellence);
			GooglePlay.IncreaseAchievementProgress (GooglePlay.Achievements.MedalOfDivineSkills);
		}

		// Appends when the level is exactly one past the end of the cache.
		if (levelData.Count <= level - 1)
		{
			levelData.Add(new LevelData(0, stars));
		}
		else
		{
			levelData[level - 1].Stars = stars;
		}
	}

	/// <summary>
	/// Gets the score for a particular mission.
	/// </summary>
	/// <returns>The score for level.</returns>
	/// <param name="level">Mission level.</param>
	public static int GetScoreForLevel(int level)
	{
		return PlayerPrefs.GetInt("LevelScore_" + level);
	}
	
	/// <summary>
	/// Sets the score for a mission.
	/// </summary>
	/// <param name="level">Mission level</param>
	/// <param name="score">Score achieved</param>
	public static void SetScoreForLevel(int level, int score)
	{
		PlayerPrefs.SetInt("LevelScore_" + level, score);
		GooglePlay.ReportHighscore (level, score);

		if (levelData.Count <= level - 1)
		{
			levelData.Add(new LevelData(score, 0));
		}
		else
		{
			levelData[level - 1].Score = score;
		}
	}
	
	/// <summary>
	/// Gets the zombies killed for a particular mission
	/// </summary>
	/// <returns>Zombies killed</returns>
	/// <param name="level">Mission level.</param>
	public static int GetZombiesKilledForLevel(int level)
	{
		return PlayerPrefs.GetInt("ZombiesKilled_" + level);
	}

	/// <summary>
	/// Increases total kill count in this mission
	/// </summary>
	/// <param name="level">Mission Level</param>
	/// <param name="zombies">Zombied killed this mission</param>
	public static void IncreaseZombiesKilledForLevel(int level, int zombies)
	{
		int totalKillCount = GetZombiesKilledForLevel(level);
		totalKillCount += zombies;
		
		PlayerPrefs.SetInt("ZombiesKilled_" + level, totalKillCount);

		IncreaseKillCount(zombies);
	}
	
	/// <summary>
	/// Get the total of kills the player has made so far
	/// </summary>
	/// <returns></returns>
	public static int GetTotalKillCount()
	{
		return PlayerPrefs.GetInt("KillCount");
	}

	public static void IncreaseKillCount(int count)
	{
		int totalKillCount = GetTotalKillCount();
		totalKillCount += count;

		SetKillCount(totalKillCount);
	}

	public static void SetKillCount(int count)
	{
		PlayerPrefs.SetInt("KillCount", count);
	}
	
	/// <summary>
	/// Gets the progress (how many missions have been completed).
	/// </summary>
	/// <returns>The progress.</returns>
	public static int GetProgress()
	{
		return PlayerPrefs.GetInt("Progress", 0);
	}
	
	/// <summary>
	/// Sets the progress, if new level is higher.
	/// </summary>
	/// <param name="level">Mission level</param>
	public static void SetProgress(int level, bool overrideProgress = false)
	{	
		int currentProgress = GetProgress();
		
		// Only ever raises progress unless override is set.
		if (overrideProgress || currentProgress < level)
		{
			PlayerPrefs.SetInt("Progress", level);
		}
	}
	
	/// <summary>
	/// Sets the wallet.
	/// </summary>
	/// <param name="stars">No of stars.</param>
	public static void SetStars(int stars)
	{
		// Example: -20 is stored as 0.
		stars = Mathf.Max(0, stars); // Make sure we don't end up with a negative number
		PlayerPrefs.SetInt("Stars", stars);
	}
	
	/// <summary>
	/// Gets the wallet (no of stars).
	/// </summary>
	/// <returns>The wallet.</returns>
	public static int GetStars()
	{
		return PlayerPrefs.GetInt("Stars");
	}

	public static void SetUnsavedStars(int stars)
	{
		PlayerPrefs.SetInt("UnsavedStars", stars);
	}

	public static void AddUnsavedStars(int stars)
	{
		SetUnsavedStars(GetUnsavedStars() + stars);
	}

	public static int GetUnsavedStars()
	{
		return PlayerPrefs.GetInt("UnsavedStars");
	}

	public static void ResetProgress()
	{
		// Clears every PlayerPrefs key, not only progress. The levelData cache is left as it was.
		PlayerPrefs.DeleteAll();
	}
	
	public static void UnlockAllLevels()
	{
		// 101 is past the last mission, which is 100.
		PlayerPrefs.SetInt("Progress", 101);
	}

	public static int GetHeadshotStreak()
	{
		return PlayerPrefs.GetInt("HeadshotStreak", 0);
	}

	public static void SetHeadshotStreak(int headshots)
	{
		PlayerPrefs.SetInt("HeadshotStreak", headshots);
	}

	public static string GetPlayerName()
	{
		return PlayerPrefs.GetString("PlayerName", "You");
	}

	public static void SetPlayerName(string playerName)
	{
		PlayerPrefs.SetString("PlayerName", playerName);
	}

	public static bool HasReceivedDownloadGift(int area)
	{
		// Use int, since PlayerPrefs don't store booleans
		return PlayerPrefs.GetInt(string.Format("GivenDownloadGift_{0}", area), 0) == 1;
	}

	public static void SetReceivedDownloadGift(int area)
	{
		// Use int, since PlayerPrefs don't store booleans
		PlayerPrefs.SetInt(string.Format("GivenDownloadGift_{0}", area), 1);
	}
}
