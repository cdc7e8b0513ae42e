using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads the zombie and trap prefabs of a skin and keeps them by name: the default skin from
/// Resources, every other skin from its asset bundle SkinPack_[Skin].unity, which Downloader
/// downloads and keeps on disk.
/// </summary>
public static class SkinLoader
{
	#region Fields
	
	private const string defaultSkinPath = "Skins/Default/";
	
	/// <summary>
	/// Each loaded skin's prefabs, by the name of their ZombieTypes or CarryTraps value.
	/// </summary>
	private static Dictionary<SkinManager.Skins, Dictionary<string, GameObject>> loadedSkins = new Dictionary<SkinManager.Skins, Dictionary<string, GameObject>>();
	
	/// <summary>
	/// The callers waiting for a skin, all called back when its load or download ends.
	/// </summary>
	private static Dictionary<SkinManager.Skins, List<Action<int>>> waitingCallers = new Dictionary<SkinManager.Skins, List<Action<int>>>();
	
	/// <summary>
	/// The Downloader asked for each skin still waited for. Downloader is not kept across scenes,
	/// so a request to one destroyed since will never be answered and is asked again.
	/// </summary>
	private static Dictionary<SkinManager.Skins, Downloader> requestedFrom = new Dictionary<SkinManager.Skins, Downloader>();
	#endregion
	
	#region Disk and memory
	
	public static bool GotSkinOnDisk(SkinManager.Skins skin)
	{
		if(skin == SkinManager.Skins.Default)
			return true;
		
		return Downloader.Instance.CheckIfFileIsOnDisk(GetFileName(skin));
	}
	
	/// <summary>
	/// True when the skin is loaded and none of its prefabs has been destroyed since.
	/// </summary>
	public static bool GotSkinInMemory(SkinManager.Skins skin)
	{
		Dictionary<string, GameObject> prefabs;
		
		if(!loadedSkins.TryGetValue(skin, out prefabs) || prefabs.Count == 0)
			return false;
		
		foreach(GameObject prefab in prefabs.Values)
		{
			if(prefab == null)
				return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// The skin's prefab for the zombie type, or null when it is not loaded.
	/// </summary>
	public static GameObject GetSkinFromMemory(SkinManager.Skins skin, ZombieTypes zombieType)
	{
		return GetPrefab(skin, zombieType.ToString());
	}
	
	/// <summary>
	/// The skin's prefab for the trap, or null when it is not loaded.
	/// </summary>
	public static GameObject LoadTrap(SkinManager.Skins skin, CarryTraps trap)
	{
		return GetPrefab(skin, trap.ToString());
	}
	#endregion
	
	#region Loading
	
	/// <summary>
	/// Loads the skin into memory and calls back with Downloader's status (0 when loaded). A skin
	/// already in memory is answered at once; a caller asking while the skin is being loaded waits
	/// for that load.
	/// </summary>
	public static void LoadSkins(SkinManager.Skins skin, Action<int> callback)
	{
		if(GotSkinInMemory(skin))
		{
			callback((int)Downloader.DownloadMessages.NoIssues);
			return;
		}
		
		if(!AddWaitingCaller(skin, callback))
			return;
		
		if(skin == SkinManager.Skins.Default)
		{
			LoadDefaultSkin();
			return;
		}
		
		// Set before asking: a file missing from disk is answered at once.
		requestedFrom[skin] = Downloader.Instance;
		Downloader.Instance.LoadSkinIfAvailable(GetFileName(skin), (status, data) => OnSkinFileLoaded(skin, status, data));
	}
	
	/// <summary>
	/// Downloads the skin's file, loads it into memory and calls back with Downloader's status.
	/// </summary>
	public static void DownloadSkins(SkinManager.Skins skin, Action<int> callback)
	{
		// Asked even while a request is out: Downloader ignores it while downloading, and takes it
		// after an abort.
		AddWaitingCaller(skin, callback);
		requestedFrom[skin] = Downloader.Instance;
		Downloader.Instance.DownloadSkin(GetFileName(skin), (status, data) => OnSkinFileLoaded(skin, status, data));
	}
	
	private static string GetFileName(SkinManager.Skins skin)
	{
		return "SkinPack_" + skin + ".unity";
	}
	
	private static GameObject GetPrefab(SkinManager.Skins skin, string prefabName)
	{
		Dictionary<string, GameObject> prefabs;
		GameObject prefab;
		
		if(!loadedSkins.TryGetValue(skin, out prefabs) || !prefabs.TryGetValue(prefabName, out prefab))
			return null;
		
		return prefab;
	}
	
	/// <summary>
	/// Adds the caller to those waiting for the skin; true when no live request for the skin is
	/// out, so the caller has to make one.
	/// </summary>
	private static bool AddWaitingCaller(SkinManager.Skins skin, Action<int> callback)
	{
		List<Action<int>> callers;
		
		if(!waitingCallers.TryGetValue(skin, out callers))
		{
			callers = new List<Action<int>>();
			waitingCallers.Add(skin, callers);
		}
		
		callers.Add(callback);
		
		Downloader loader;
		
		return !requestedFrom.TryGetValue(skin, out loader) || loader == null;
	}
	
	/// <summary>
	/// The default skin's prefabs come from Resources: one for each zombie type and each trap.
	/// </summary>
	private static void LoadDefaultSkin()
	{
		Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		int status = (int)Downloader.DownloadMessages.NoIssues;
		
		List<string> prefabNames = new List<string>();
		
		foreach(ZombieTypes zombieType in Enum.GetValues(typeof(ZombieTypes)))
		{
			prefabNames.Add(zombieType.ToString());
		}
		
		foreach(CarryTraps trap in Enum.GetValues(typeof(CarryTraps)))
		{
			if(trap != CarryTraps.None)
				prefabNames.Add(trap.ToString());
		}
		
		for(int i = 0; i < prefabNames.Count; i++)
		{
			GameObject prefab = Resources.Load(defaultSkinPath + prefabNames[i], typeof(GameObject)) as GameObject;
			
			if(prefab == null)
			{
				Debug.LogError("Error! Could not load default skin prefab: " + prefabNames[i]);
				status = (int)Downloader.DownloadMessages.LoadingError;
				break;
			}
			
			prefabs[prefabNames[i]] = prefab;
		}
		
		if(status == (int)Downloader.DownloadMessages.NoIssues)
			loadedSkins[SkinManager.Skins.Default] = prefabs;
		
		CallWaitingCallers(SkinManager.Skins.Default, status);
	}
	#endregion
	
	#region Callbacks
	
	/// <summary>
	/// Keeps the bundle's prefabs by name when it loaded, then answers everyone waiting.
	/// </summary>
	private static void OnSkinFileLoaded(SkinManager.Skins skin, int status, UnityEngine.Object[] data)
	{
		if(status == (int)Downloader.DownloadMessages.NoIssues && data != null)
		{
			Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
			
			for(int i = 0; i < data.Length; i++)
			{
				GameObject prefab = data[i] as GameObject;
				
				if(prefab != null)
					prefabs[prefab.name] = prefab;
			}
			
			loadedSkins[skin] = prefabs;
		}
		
		CallWaitingCallers(skin, status);
	}
	
	private static void CallWaitingCallers(SkinManager.Skins skin, int status)
	{
		List<Action<int>> callers;
		
		if(!waitingCallers.TryGetValue(skin, out callers))
			return;
		
		// Cleared first, so a caller may ask for the skin again from its callback.
		waitingCallers.Remove(skin);
		requestedFrom.Remove(skin);
		
		for(int i = 0; i < callers.Count; i++)
		{
			// A caller destroyed while it waited, e.g. by a scene change, is skipped.
			UnityEngine.Object owner = callers[i].Target as UnityEngine.Object;
			
			if(!object.ReferenceEquals(owner, null) && owner == null)
				continue;
			
			callers[i](status);
		}
	}
	#endregion
}
