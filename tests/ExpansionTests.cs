/*
 * Tests region expansion bundles and skin packs. The files sit either in
 * Application.persistentDataPath or in a LocalServer folder, from which they are downloaded. The
 * tests cover loading at start, downloading, aborting a download, clean-up of stale files, and the
 * timing of the network check. A bundle here is a text file listing scenes or prefabs. Its name
 * holds a region and a second number, and a file is only kept or used when that second number
 * matches 7. Callbacks collect integer result codes that the tests compare in order.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class ExpansionTests : GameTest
{
	private static string OnDisk(string file)
	{
		// Bundle and skin files are looked for directly under the persistent data path.
		return Path.Combine(Application.persistentDataPath, file);
	}

	[Fact]
	public void BundlesOnDiskLoadAtStartAndARegionIsDownloaded()
	{
		File.WriteAllText(OnDisk("Expansion_1_7.unity"), "scene BV11_NuclearDump\nscene BV12_ElectricStation\n");
		// Region 1 has two files on disk. Only the _7 one survives loading, and the _6 one is
		// deleted.
		File.WriteAllText(OnDisk("Expansion_1_6.unity"), "scene BV11_NuclearDump\n");

		Start("SplashScreen");
		Host.Run(1.0f);

		Assert.Equal("StoryScene", Application.loadedLevelName);
		Assert.False(File.Exists(OnDisk("Expansion_1_6.unity")));
		Assert.True(ExpansionManager.IsRegionAvailable(1));
		Assert.False(ExpansionManager.IsRegionAvailable(2));

		List<int> results = new List<int>();

		using(LocalServer server = new LocalServer())
		{
			File.WriteAllText(Path.Combine(server.Folder, "Expansion_2_7.unity"), "scene WT22_PropaneRefinery\n");
			ExpansionManager.DownloadRegion(2, results.Add);
			// Aborting straight after starting means no callback fires and no file is written,
			// even after time passes.
			ExpansionManager.AbortDownload();
			Host.Run(0.2f);
			Assert.Empty(results);
			Assert.False(File.Exists(OnDisk("Expansion_2_7.unity")));

			// Started again, the download completes within 0.2 s while the server is still up.
			ExpansionManager.DownloadRegion(2, results.Add);
			Host.Run(0.2f);
		}

		Assert.Equal(new[] { 0 }, results);
		Assert.True(File.Exists(OnDisk("Expansion_2_7.unity")));
		Assert.True(ExpansionManager.IsRegionAvailable(2));
		// A scene listed in the downloaded bundle can now be loaded and runs its MissionManager.
		Application.LoadLevel("WT22_PropaneRefinery");
		Host.Frame();
		Assert.NotNull(MissionManager.Instance);

		// Reward data exists for regions 1 to 9 and is null past that.
		Assert.Equal(SkinManager.Skins.Medical, ExpansionManager.GetRewardData(1).Skin);
		Assert.Equal(50, ExpansionManager.GetRewardData(9).Stars);
		Assert.Null(ExpansionManager.GetRewardData(10));
	}

	[Fact]
	public void CleanUpKeepsCurrentExpansionsSkinPacksAndOtherFiles()
	{
		string[] kept = { "Expansion_0_7.unity", "Expansion_9_7.unity", "SkinPack_Cube.unity", "notes.txt" };
		// Removed are a wrong second number, a region number past 9, and a name that is not an
		// expansion. Non-.unity files and skin packs stay.
		string[] removed = { "Expansion_9_8.unity", "Expansion_10_7.unity", "Other.unity" };

		foreach(string file in kept)
			File.WriteAllText(OnDisk(file), "junk");

		foreach(string file in removed)
			File.WriteAllText(OnDisk(file), "junk");

		List<int> results = new List<int>();
		ExpansionManager.LoadRegionBundlesIfAvailable(results.Add);
		Host.Run(0.2f);

		// The single result is 2, the same code an unreadable bundle gives in the next test.
		// "junk" keeps region 9 unavailable.
		Assert.Equal(new[] { 2 }, results);
		Assert.All(kept, file => Assert.True(File.Exists(OnDisk(file))));
		Assert.All(removed, file => Assert.False(File.Exists(OnDisk(file))));
		Assert.False(ExpansionManager.IsRegionAvailable(9));
	}

	[Fact]
	public void RegionIsAvailableOnlyOnceItsBundleOfThisVersionLoads()
	{
		List<int> results = new List<int>();

		using(LocalServer server = new LocalServer())
		{
			File.WriteAllText(Path.Combine(server.Folder, "Expansion_3_6.unity"), "scene OR32_ElectricityStation\n");
			ExpansionManager.DownloadRegion(3, results.Add);
			// The server only has a _6 file for region 3, which gives code 1.
			Host.Run(0.2f);

			File.WriteAllText(Path.Combine(server.Folder, "Expansion_3_7.unity"), "not a bundle");
			ExpansionManager.DownloadRegion(3, results.Add);
			Host.Run(0.2f);
			// A _7 file that does not parse gives code 2 and leaves the region unavailable.
			Assert.False(ExpansionManager.IsRegionAvailable(3));

			File.WriteAllText(Path.Combine(server.Folder, "Expansion_4_7.unity"), "scene CC42_PropaneRefinery\n");
			ExpansionManager.DownloadRegion(4, results.Add);
			Host.Run(0.2f);
		}

		Assert.Equal(new[] { 1, 2, 0 }, results);
		Assert.True(ExpansionManager.IsRegionAvailable(4));
	}

	[Fact]
	public void AnAbortedOrLoadingSkinCanBeDownloadedAgain()
	{
		List<int> results = new List<int>();
		File.WriteAllText(OnDisk("SkinPack_Funk.unity"), "prefab Male\n: Animator\n");
		SkinLoader.LoadSkins(SkinManager.Skins.Funk, results.Add);
		// With the skin pack already on disk, both loading and downloading report 0 without any
		// server.
		SkinLoader.DownloadSkins(SkinManager.Skins.Funk, results.Add);
		Host.Run(0.2f);
		Assert.Equal(new[] { 0, 0 }, results);
		results.Clear();

		using(LocalServer server = new LocalServer())
		{
			File.WriteAllText(Path.Combine(server.Folder, "SkinPack_Cube.unity"), "prefab Male\n: Animator\n");
			SkinLoader.DownloadSkins(SkinManager.Skins.Cube, results.Add);
			Downloader.Instance.AbortDownload();
			// Downloading again after an abort still succeeds, and the skin ends up in memory.
			SkinLoader.DownloadSkins(SkinManager.Skins.Cube, results.Add);
			Host.Run(0.2f);
		}

		Assert.Equal(new[] { 0, 0 }, results);
		Assert.True(SkinLoader.GotSkinInMemory(SkinManager.Skins.Cube));
	}

	[Fact]
	public void NetworkCheckAnswersFromItsLastCheckAtMostEveryThreeSeconds()
	{
		Assert.False(NetworkTester.IsConnected());
		Host.Frame();
		// With no server, the first check's answer after a frame is still false.
		Assert.False(NetworkTester.IsConnected());

		using(new LocalServer())
		{
			Host.Run(2.5f);
			// At 2.5 s no new check may start, so after the frame the answer stays false.
			NetworkTester.IsConnected();
			Host.Frame();
			Assert.False(NetworkTester.IsConnected());
			Host.Run(0.5f);
			// At 3 s a check starts, but this call still returns the old false. The true answer
			// arrives only after the next frame.
			Assert.False(NetworkTester.IsConnected());
			Host.Frame();
			Assert.True(NetworkTester.IsConnected());
		}
	}
}
