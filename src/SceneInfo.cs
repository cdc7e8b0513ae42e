/*
 * Maps scene ids to scene names in a table that the static constructor builds once, with lookups
 * in both directions. LoadingManager uses it to turn a level id into the name
 * Application.LoadLevel needs and to identify the current level from the loaded scene's name.
 */
using System.Collections.Generic;

public static class SceneInfo
{
	private static Dictionary<int, string> scenes;

	static SceneInfo()
	{
		// Ids 0 to 2 are the splash, menu and story scenes, and missions start at 3, so mission n
		// has id n+2. For example, id 12 is "DC10_Escape", the tenth mission. That id is one of
		// those LoadingManager tests with (id - 2) % 10 == 0.
		scenes = new Dictionary<int, string>()
		{
			{ 0, "SplashScreen" },
			{ 1, "MainMenu" },
			{ 2, "StoryScene" },
			{ 3, "DC01_Diner" },
			{ 4, "DC02_Propane Refinery" },
			{ 5, "DC03_Downtown" },
			{ 6, "DC04_Electricity Station" },
			{ 7, "DC05_ToxicWarehouse" },
			{ 8, "DC06_DynamiteFactory" },
			{ 9, "DC07_GasStation" },
			{ 10, "DC08_Fireworks Shop" },
			{ 11, "DC09_Junkyard" },
			{ 12, "DC10_Escape" },
			{ 13, "BV11_NuclearDump" },
			{ 14, "BV12_ElectricStation" },
			{ 15, "BV13_UtilityStore" },
			{ 16, "BV14_Junkyard correct Sniper" },
			{ 17, "BV15_Fireworks Shop" },
			{ 18, "BV16_SodaFactoryNight" },
			{ 19, "BV17_GasStation" },
			{ 20, "BV18_ToxicRoad" },
			{ 21, "BV19_DinerNight" },
			{ 22, "BV20_Escape" },
			{ 23, "WT21_Diner" },
			{ 24, "WT22_PropaneRefinery" },
			{ 25, "WT23_Downtown" },
			{ 26, "WT24_Electric Station" },
			{ 27, "WT25_Toxic Warehouse" },
			{ 28, "WT26_DynamiteFactory" },
			{ 29, "WT27_GasStation" },
			{ 30, "WT28_FireworksShop" },
			{ 31, "WT29_JunkYard" },
			{ 32, "WT30_Escape" },
			{ 33, "OR31_NuclearDump" },
			{ 34, "OR32_ElectricityStation" },
			{ 35, "OR33_UtilityStore" },
			{ 36, "OR34_JunkYardSniperCorrect" },
			{ 37, "OR35_FireworksShop" },
			{ 38, "OR36_SodaFactoryNight" },
			{ 39, "OR37_GasStation" },
			{ 40, "OR38_ToxicRoad" },
			{ 41, "OR39_NightDiner" },
			{ 42, "OR40_Escape" },
			{ 43, "CC41_Diner" },
			{ 44, "CC42_PropaneRefinery" },
			{ 45, "CC43_PowerPlantCQB" },
			{ 46, "CC44_Electric Station" },
			{ 47, "CC45_ToxicWarehouse" },
			{ 48, "CC46_highwayCQB" },
			{ 49, "CC47_GasStation" },
			{ 50, "CC48_FireworksShop" },
			{ 51, "CC49_JunkYardCQB" },
			{ 52, "CC50_Escape" },
			{ 53, "FC51_NuclearDump" },
			{ 54, "FC52_Electric Station" },
			{ 55, "FC53_Warehouse_CQB" },
			{ 56, "FC54_Junkyard" },
			{ 57, "FC55_FireworksStore" },
			{ 58, "FC56_Factory_CQB" },
			{ 59, "FC57_GasStation" },
			{ 60, "FC58_ToxicRoad" },
			{ 61, "FC59_DowntownCQB" },
			{ 62, "FC60_Escape" },
			{ 63, "DH61_Diner" },
			{ 64, "DH62_PropaneRefinery" },
			{ 65, "DH63_Junkyard" },
			{ 66, "DH64_Electric Station" },
			{ 67, "DH65_ToxicWarehouse" },
			{ 68, "DH66_Highway" },
			{ 69, "DH67_GasStation" },
			{ 70, "DH68_FireworksShop" },
			{ 71, "DH69_NightDiner" },
			{ 72, "DH70_Escape" },
			{ 73, "H971_NuclearDump" },
			{ 74, "H972_Electric Station" },
			{ 75, "H973_Factory" },
			{ 76, "H974_Junkyard" },
			{ 77, "H975_FireworksShop" },
			{ 78, "H976_Downtown" },
			{ 79, "H977_GasStation" },
			{ 80, "H978_ToxicRoad" },
			{ 81, "H979_UtilityStore" },
			{ 82, "H980_Escape" },
			{ 83, "OS81_Diner" },
			{ 84, "OS82_PropaneRefinery" },
			{ 85, "OS83_PowerPlant" },
			{ 86, "OS84_Electric Station" },
			{ 87, "OS85_ToxicWarehouse" },
			{ 88, "OS86_SodaFactory" },
			{ 89, "OS87_GasStation" },
			{ 90, "OS88_FireworksShop" },
			{ 91, "OS89_Highway" },
			{ 92, "OS90_Escape" },
			{ 93, "SC91_NuclearDump" },
			{ 94, "SC92_Electric Station" },
			{ 95, "SC93_SodaFactory" },
			{ 96, "SC94_JunkYard" },
			{ 97, "SC95_FireworksShop" },
			{ 98, "SC96_Diner" },
			{ 99, "SC97_GasStation" },
			{ 100, "SC98_ToxicRoad" },
			{ 101, "SC99_DownTown" },
			{ 102, "SC100_Escape" }
		};
	}
	
	/// <summary>
	/// A linear search with an exact, case-sensitive match. An unknown name returns 0, which is
	/// also the id of "SplashScreen", so callers cannot tell the two apart.
	/// </summary>
	public static int GetSceneId(string sceneName)
	{
		foreach (KeyValuePair<int, string> sceneInfo in scenes)
		{
			if (sceneInfo.Value == sceneName)
			{
				return sceneInfo.Key;
			}
		}
		
		return 0;
	}
	
	public static string GetSceneName(int sceneId)
	{
		// An unknown id gives an empty string rather than throwing.
		if (scenes.ContainsKey(sceneId))
		{
			return scenes[sceneId];
		}
		else
		{
			return string.Empty;
		}
	}

	public static int GetCurrentLevelId()
	{
		// Derived from the loaded scene's name, so a scene missing from the table reports 0.
		return GetSceneId(UnityEngine.Application.loadedLevelName);
	}
	
	public static int SceneCount()
	{
		// The table holds 103 entries, ids 0 to 102.
		return scenes.Count;
	}
}
