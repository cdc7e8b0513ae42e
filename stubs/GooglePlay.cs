// Stand-in for the game's connector to Google Play Games (sign-in, achievements, leaderboards,
// cloud save; the service is not rebuilt): records what was reported. Nobody is signed in unless a
// test signs in.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Google Play Games. Every report is recorded, signed in or not; all is cleared when the host resets.
/// </summary>
public static class GooglePlay
{
	public enum Achievements
	{
		ZombieKiller,
		ZombieSlayer,
		ZombieAbolisher,
		EnemyOfZombiekind,
		MedalOfHonour,
		MedalOfExcellence,
		MedalOfDivineSkills
	}

	/// <summary>
	/// A score sent to a level's leaderboard.
	/// </summary>
	public sealed record Highscore(int Level, int Score);

	private static readonly List<Achievements> reportedAchievements = new List<Achievements>();
	private static readonly Dictionary<Achievements, int> achievementProgress = new Dictionary<Achievements, int>();
	private static readonly List<Highscore> highscores = new List<Highscore>();
	private static bool signedIn;
	private static int initializations;
	private static int cloudSaves;

	static GooglePlay()
	{
		Host.OnReset += () =>
		{
			reportedAchievements.Clear();
			achievementProgress.Clear();
			highscores.Clear();
			signedIn = false;
			initializations = 0;
			cloudSaves = 0;
		};
	}

	/// <summary>
	/// Whether the player is signed in: false unless a test called <see cref="SignIn"/>.
	/// </summary>
	public static bool IsSignedIn
	{
		get { return signedIn; }
	}

	/// <summary>
	/// How often InitializeGooglePlay was called.
	/// </summary>
	public static int Initializations
	{
		get { return initializations; }
	}

	/// <summary>
	/// The achievements reported unlocked, in order.
	/// </summary>
	public static IReadOnlyList<Achievements> ReportedAchievements
	{
		get { return reportedAchievements; }
	}

	/// <summary>
	/// The progress steps asked for, per achievement.
	/// </summary>
	public static IReadOnlyDictionary<Achievements, int> AchievementProgress
	{
		get { return achievementProgress; }
	}

	/// <summary>
	/// The scores reported, in order.
	/// </summary>
	public static IReadOnlyList<Highscore> Highscores
	{
		get { return highscores; }
	}

	/// <summary>
	/// How often the game saved to the cloud.
	/// </summary>
	public static int CloudSaves
	{
		get { return cloudSaves; }
	}

	/// <summary>
	/// Test-only: signs the player in. The game never calls it.
	/// </summary>
	public static void SignIn()
	{
		signedIn = true;
	}

	/// <summary>
	/// Counts the call; it signs nobody in (there is no account here).
	/// </summary>
	public static void InitializeGooglePlay()
	{
		initializations++;
	}

	public static void ReportAchievement(Achievements achievement)
	{
		reportedAchievements.Add(achievement);
	}

	public static void IncreaseAchievementProgress(Achievements achievement)
	{
		achievementProgress.TryGetValue(achievement, out int steps);
		achievementProgress[achievement] = steps + 1;
	}

	public static void ReportHighscore(int level, int score)
	{
		highscores.Add(new Highscore(level, score));
	}

	public static void SaveDataToCloud()
	{
		cloudSaves++;
	}
}
