/*
 * Static coordinator for region expansion bundles named "Expansion_{region}_{version}.unity"
 * (region 3 at version 7 gives "Expansion_3_7.unity"), which it passes to Downloader for cleanup,
 * loading and download. LoadRegionBundlesIfAvailable and DownloadRegion share one static caller
 * callback, so a later call replaces an earlier one. It also maps each region index to its reward.
 */
using System;
using UnityEngine;

public static class ExpansionManager
{
	#region Enums
	public enum RewardTypes
	{
		Skin = 0,
		Stars = 1
	}
	#endregion
	
	#region Constants
	public static readonly int RegionCount = 10; //We only have "RegionCount - 1" expansion files
	public static readonly int RegionOneVersion = 7;
	public static readonly int RegionTwoVersion = 7;
	public static readonly int RegionThreeVersion = 7;
	public static readonly int RegionFourVersion = 7;
	public static readonly int RegionFiveVersion = 7;
	public static readonly int RegionSixVersion = 7;
	public static readonly int RegionSevenVersion = 7;
	public static readonly int RegionEightVersion = 7;
	public static readonly int RegionNineVersion = 7;
	public static readonly int RegionTenVersion = 7;
	#endregion
	
	#region RewardData
	public class RewardData
	{
		public RewardTypes RewardType;
		
		public SkinManager.Skins Skin;
		public int Stars;
		
		/// <summary>
		/// Each constructor sets only the field for its reward type; the other field keeps its
		/// default.
		/// </summary>
		public RewardData(RewardTypes rewardType, SkinManager.Skins skin)
		{
			RewardType = rewardType;
			Skin = skin;
		}
		
		public RewardData(RewardTypes rewardType, int stars)
		{
			RewardType = rewardType;
			Stars = stars;
		}
	}
	#endregion
	
	#region Private properties
	private static Action<int> callersCallback;
	/// <summary>
	/// Counts load completions for LoadRegionBundlesIfAvailable and is reset to 0 on each call.
	/// </summary>
	private static int regionsLoaded = 0;
	
	/// <summary>
	/// Indexed by region number, 0 to 9.
	/// </summary>
	private static readonly RewardData[] rewardData = new RewardData[]{
		new RewardData(RewardTypes.Skin, SkinManager.Skins.Default), //Region 0
		new RewardData(RewardTypes.Skin, SkinManager.Skins.Medical), //Region 1
		new RewardData(RewardTypes.Stars, 10), //Region 2
		new RewardData(RewardTypes.Stars, 15), //Region 3
		new RewardData(RewardTypes.Stars, 20), //Region 4
		new RewardData(RewardTypes.Skin, SkinManager.Skins.FiftyLevels), //Region 5
		new RewardData(RewardTypes.Stars, 25), //Region 6
		new RewardData(RewardTypes.Stars, 30), //Region 7
		new RewardData(RewardTypes.Stars, 35), //Region 8
		new RewardData(RewardTypes.Stars, 50), //Region 9
	};
	#endregion
	
	public static bool IsRegionAvailable(int region)
	{
		// Region scenes are looked up at index region*10+4, so region 2 checks the scene name for
		// 24.
		return Application.CanStreamedLevelBeLoaded(SceneInfo.GetSceneName((region * 10) + 4));
	}
	
	public static void LoadRegionBundlesIfAvailable(Action<int> callback)
	{
		//Make sure all needed files are stored offline, delete old ones.
		string[] fileNames = new string[ExpansionManager.RegionCount];
		for (int i = 0; i < fileNames.Length; i++)
		{
			fileNames[i] = string.Format("Expansion_{0}_{1}.unity", i, ExpansionManager.GetRegionVersionNumber(i));
		}
		// Files for the current versions of regions 0 to 9 are kept, and older versions are
		// deleted.
		Downloader.Instance.CleanUpDefaultDirectory(fileNames);
		
		regionsLoaded = 0;
		callersCallback = callback;
		
		//Loop through all available expansion files and load them if they exist.
		for (int i = 1; i < fileNames.Length; i++)
		{
			// Regions 1 to 9 are requested, nine loads in all. A file that is not on disk still
			// answers, immediately with LoadingError, and counts as done.
			Downloader.Instance.LoadRegionIfAvailable(fileNames[i], OnLoadedRegionBundleComplete);
		}
	}
	
	public static void DownloadRegion(int region, Action<int> callback)
	{
		callersCallback = callback;
		Downloader.Instance.DownloadRegion(string.Format("Expansion_{0}_{1}.unity", region, ExpansionManager.GetRegionVersionNumber(region)), OnDownloadComplete);
	}
	
	public static void AbortDownload()
	{
		Downloader.Instance.AbortDownload();
	}
	
	public static RewardData GetRewardData(int area)
	{
		// Indices at or beyond the table's end give null; a negative index throws.
		if (area < rewardData.Length)
			return rewardData[area];
		
		return null;
	}
	
	private static int GetRegionVersionNumber(int region)
	{
		if (region == 0)
			return ExpansionManager.RegionOneVersion;
		else if (region == 1)
			return ExpansionManager.RegionTwoVersion;
		else if (region == 2)
			return ExpansionManager.RegionThreeVersion;
		else if (region == 3)
			return ExpansionManager.RegionFourVersion;
		else if (region == 4)
			return ExpansionManager.RegionFiveVersion;
		else if (region == 5)
			return ExpansionManager.RegionSixVersion;
		else if (region == 6)
			return ExpansionManager.RegionSevenVersion;
		else if (region == 7)
			return ExpansionManager.RegionEightVersion;
		else if (region == 8)
			return ExpansionManager.RegionNineVersion;
		else if (region == 9)
			return ExpansionManager.RegionTenVersion;
		
		// Regions outside 0 to 9 get version 0.
		return 0;
	}
	
	private static void OnDownloadComplete(int downloadMessage, UnityEngine.Object[] data)
	{
		callersCallback(downloadMessage);
	}
	
	private static void OnLoadedRegionBundleComplete(int loadMessage, UnityEngine.Object[] data)
	{
		regionsLoaded++;
		
		//Substract one, since we obviously don't have a bundle for the first area.
		if (regionsLoaded == (ExpansionManager.RegionCount - 1))
		{
			// Only the ninth completion calls back, and it passes that last load's message rather
			// than a combined result.
			callersCallback(loadMessage);
		}
	}
}
