/*
 * Finds a storage directory for expansion asset bundles, downloads missing ones over HTTP and
 * loads them from disk into memory, answering each request through a callback keyed by file name.
 * On a handheld the directory is the app's Android obb folder on external storage; elsewhere it is
 * the persistent data path. A download is a WWW stream polled from Update. When it is done, its
 * bytes are written to disk and FetchAndLoadFile loads the bundle from the local file.
 * isDownloading stays set from SetupDownload until that file's load ends, and download requests
 * made meanwhile are ignored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

// Class for manging and downloading files.
public class Downloader : MonoBehaviour 
{
	private const string Environment_MEDIA_MOUNTED = "mounted";

	/// <summary>
	/// Cached by populateOBBData; version 0 means not yet read, so the lookup runs only once unless
	/// versionCode itself is 0.
	/// </summary>
	private static string obb_package = null;
	private static int obb_version = 0;

	/// <summary>
	/// Created only when Instance is first read on a handheld, so on a handheld Instance must be
	/// accessed before GetExpansionFilePath runs.
	/// </summary>
	private static AndroidJavaClass Environment;


	#region Enums
	public enum DownloadMessages
	{
		NoIssues = 0,
		DownloadingError = 1,
		LoadingError = 2
	}
	#endregion

	#region Private properties
	private bool isInhouse = false;
	
	private string ixroNixHost = "inhouse.example";
	private string ixroNixPath = "/dltest/";
	private string amazonHost = "cdn.example";
	private string amazonPath = "/";
	private string diskLocation = string.Empty;
	
	private WWW downloadStream;
	
	private bool isDownloading;
	private float currentDownloadProgress;

	/// <summary>
	/// Holds one pending callback per file name; DequeueCallback takes each one out, so it is
	/// called at most once.
	/// </summary>
	private Dictionary<string, Action<int, UnityEngine.Object[]>> callbacks = new Dictionary<string, Action<int, UnityEngine.Object[]>>();
	/// <summary>
	/// Name of the current or last download; FetchAndLoadFile compares against it to end the
	/// download.
	/// </summary>
	private string fileToDownload = string.Empty;
	#endregion
	
	#region Singleton
	private static Downloader instance = null;
	public static Downloader Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject go = new GameObject("Downloader");
				instance = go.AddComponent<Downloader>();
				
				if( SystemInfo.deviceType == DeviceType.Handheld ){
					Environment = new AndroidJavaClass("android.os.Environment");
				}
			}
			
			return instance;
		}
	}
	#endregion
	
	#region Public properties
	public float CurrentDownloadProgress
	{
		get { return currentDownloadProgress; }
	}
	#endregion

	public static string GetExpansionFilePath()
	{
		if( SystemInfo.deviceType == DeviceType.Handheld ){
			populateOBBData();
			string state = Environment.CallStatic<string>("getExternalStorageState");
			
			// Without mounted external storage null is returned, and LoadRegionIfAvailable and
			// LoadSkinIfAvailable then skip creating the directory.
			if (state != Environment_MEDIA_MOUNTED) 
				return null;
			
			using (AndroidJavaObject dir = Environment.CallStatic<AndroidJavaObject>("getExternalStorageDirectory"))
			{
				String path = dir.Call<string>("getPath");
				
				// E.g. path "/storage/emulated/0" and package "a.b" give
				// "/storage/emulated/0/Android/obb/a.b/"; the trailing slash lets file names be
				// appended directly.
				return string.Format("{0}/{1}/{2}/", path, "Android/obb", obb_package);
			}
		}
		
		return Application.persistentDataPath+"/";
	}
	
	private static void populateOBBData()
	{
		if (obb_version != 0)
			return;
		
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) 
		{
			AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
			obb_package = currentActivity.Call<string>("getPackageName");
			
			AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
			AndroidJavaObject packageInfo = packageManager.Call<AndroidJavaObject>("getPackageInfo", obb_package, 0);
			
			obb_version = packageInfo.Get<int>("versionCode");
		}
	}

	#region Hidden methods
	void Update()
	{
		UpdateDownloadStream();
	}
	#endregion
	
	public void LoadRegionIfAvailable(string regionFileName, Action<int, UnityEngine.Object[]> callback)
	{
		// The directory is looked up once and reused; a null or empty value triggers another
		// lookup.
		if (string.IsNullOrEmpty(diskLocation))
			diskLocation = GetExpansionFilePath();
        
        if (diskLocation != null && !Directory.Exists(diskLocation))
        {
            Directory.CreateDirectory(diskLocation);
            Debug.Log("Creating folder structure for expansion files (Downloader.cs)");
        }
			
		// A file that is not on disk is answered at once with LoadingError, and its callback is
		// not stored.
		if (CheckIfFileIsOnDisk(regionFileName))
		{
			EnqueueCallback(regionFileName, callback);
			StartCoroutine(FetchAndLoadFile(regionFileName, "file://" + diskLocation + regionFileName));
		}
		else
			callback((int)DownloadMessages.LoadingError, null);
	}
	
	public void DownloadRegion(string regionFileName, Action<int, UnityEngine.Object[]> callback)
	{
		// A request made while a download runs returns without ever calling its callback.
		if (isDownloading)
			return;
		
		EnqueueCallback(regionFileName, callback);
		
		SetupDownload(regionFileName);
	}
	
	public void LoadSkinIfAvailable(string skinFileName, Action<int, UnityEngine.Object[]> callback)
	{
		if (string.IsNullOrEmpty(diskLocation))
			diskLocation = GetExpansionFilePath();
        
        if (diskLocation != null && !Directory.Exists(diskLocation))
        {
            Directory.CreateDirectory(diskLocation);
            Debug.Log("Creating folder structure for expansion files (Downloader.cs)");
        }
			
		if (CheckIfFileIsOnDisk(skinFileName))
		{
			EnqueueCallback(skinFileName, callback);
			StartCoroutine(FetchAndLoadFile(skinFileName, "file://" + diskLocation + skinFileName));
		}
		else
		{
			Debug.Log("Could not find skin files on disk: " + skinFileName);
			callback((int)DownloadMessages.LoadingError, null);
		}
	}
	
	public void DownloadSkin(string skinFileName, Action<int, UnityEngine.Object[]> callback)
	{
		if (isDownloading)
			return;
		
		EnqueueCallback(skinFileName, callback);
		
		SetupDownload(skinFileName);
	}
	
	/// <summary>
	/// Deletes each *.unity file whose name is not in filesToSave, but keeps names containing
	/// "SkinPack_". That exemption is checked inside the loop over filesToSave, so with an empty
	/// list every file is deleted. E.g. keeping {"Expansion_1_7.unity"} deletes
	/// "Expansion_1_6.unity" and keeps "SkinPack_2.unity".
	/// </summary>
	public void CleanUpDefaultDirectory(string[] filesToSave)
	{
		if (string.IsNullOrEmpty(diskLocation))
			diskLocation = GetExpansionFilePath();
		
		DirectoryInfo dir = null;
		FileInfo[] allFiles = null;
		
		// If the directory cannot be read, the error is logged and nothing is deleted.
		try
		{
			dir = new DirectoryInfo(diskLocation);
			allFiles = dir.GetFiles("*.unity");
		}
		catch (Exception e)
		{
			Debug.Log("Error while looking up Expansion directory: " + diskLocation + " Error: " + e.ToString() + " (Downloader.cs)");
			return;
		}

		for (int i = 0; i < allFiles.Length; i++)
		{
			if (allFiles[i] != null && File.Exists(allFiles[i].FullName))
			{
				bool fileStays = false;
				
				for (int u = 0; u < filesToSave.Length; u++)
				{
					if (allFiles[i].Name == filesToSave[u])
					{
						fileStays = true;
						break;
					}
					else if (allFiles[i].Name.Contains("SkinPack_"))
					{
						fileStays = true;
						break;
					}
				}
				
				if (!fileStays)
				{
					Debug.Log("Removing file: " + allFiles[i].Name + " (Downloader.cs)");
					allFiles[i].Delete();
				}
			}
		}
	}
	
	public void AbortDownload()
	{
		if (downloadStream == null)
			return;
		
		Debug.Log("Aborting download of " + downloadStream.url);
		downloadStream.Dispose();
		downloadStream = null;
		isDownloading = false;
		// The pending callback is dropped, so an aborted request is never answered.
		callbacks.Remove(fileToDownload);
	}
	
	public bool CheckIfFileIsOnDisk(string fileName)
	{
		if (string.IsNullOrEmpty(diskLocation))
			diskLocation = GetExpansionFilePath();
		
		return File.Exists(diskLocation + fileName);
	}
	
	private void SetupDownload(string fileName)
	{
		fileToDownload = fileName;
		
		if (string.IsNullOrEmpty(diskLocation))
			diskLocation = GetExpansionFilePath();
		
		// If the file is already on disk it is loaded directly and no stream is started, so
		// isDownloading is left unchanged.
		if (CheckIfFileIsOnDisk(fileToDownload))
		{
			StartCoroutine(FetchAndLoadFile(fileName, "file://" + diskLocation + fileToDownload));
			return;
		}
		
		string downloadPath;
		
		if (isInhouse)
			downloadPath = "http://" + ixroNixHost + ixroNixPath + fileToDownload;
		else
			downloadPath = "http://" + amazonHost + amazonPath + fileToDownload;
		
		Debug.Log("Start to download. URI: " + downloadPath);
		downloadStream = new WWW(downloadPath);
		isDownloading = true;
	}
	
	private void UpdateDownloadStream()
	{
		if (!isDownloading || downloadStream == null)
			return;
		
		// Polled every frame from Update; progress is only updated while the stream is still
		// running.
		if (downloadStream.isDone)
		{
			if (!string.IsNullOrEmpty(downloadStream.error))
			{
				Debug.Log("Downloading error when dowloading: " + downloadStream.url + " Error: " + downloadStream.error);
				isDownloading = false;
				
				Action<int, UnityEngine.Object[]> callback = DequeueCallback(fileToDownload);
				if (callback != null) 
					callback((int)DownloadMessages.DownloadingError, null);
				
				downloadStream.Dispose();
				downloadStream = null;
				return;
			}
			
			//Fetching and writing file
			Debug.Log(fileToDownload + " has been downloaded (" + downloadStream.bytes.Length + " bytes) - Downloader.cs");
			// FileMode.Create overwrites a file of the same name. isDownloading stays true here
			// and is cleared when FetchAndLoadFile finishes loading this file.
			using (FileStream fs = new FileStream(diskLocation + fileToDownload, FileMode.Create))
			{
				fs.Write(downloadStream.bytes, 0, downloadStream.bytes.Length);
				
				fs.Flush();
				fs.Close();
			}
			
			Debug.Log(fileToDownload + " has been stored to disk at location: " + diskLocation);

			StartCoroutine(FetchAndLoadFile(fileToDownload, "file://" + diskLocation + fileToDownload));
			
			downloadStream.Dispose();
			downloadStream = null;
		}
		else
		{
			currentDownloadProgress = downloadStream.progress;
		}
	}
	
	private IEnumerator FetchAndLoadFile(string fileId, string fileUrl)
	{
		Debug.Log("Starting to load file: " + fileUrl + " - Downloader.cs");
		// Loads through Unity's bundle cache with a fixed version of 1.
		WWW file = WWW.LoadFromCacheOrDownload(fileUrl, 1);

		yield return file;
		
		// A load that has no error but yields no asset bundle also counts as LoadingError.
		if (!string.IsNullOrEmpty(file.error) || file.assetBundle == null)
		{
			Debug.Log("Loading error when loading file: " + fileUrl + " Error: " + file.error);
			
			Action<int, UnityEngine.Object[]> callback = DequeueCallback(fileId);
			if (callback != null) 
				callback((int)DownloadMessages.LoadingError, null);
		}
		else
		{
			UnityEngine.Object[] data = file.assetBundle.LoadAll();
			Action<int, UnityEngine.Object[]> callback = DequeueCallback(fileId);
			if (callback != null) 
				callback((int)DownloadMessages.NoIssues, data);
			
			Debug.Log(fileUrl + " has been successfully been loaded to the memory.");
		}
		
		file.Dispose();
		
		// Only the downloaded file's load ends the download; a load from disk meanwhile does not.
		if (fileId == fileToDownload)
			isDownloading = false;
	}
	
	private void EnqueueCallback(string id, Action<int, UnityEngine.Object[]> callback)
	{
		// If a callback for the same file is already pending, the first is kept and the new one is
		// never called.
		if (callbacks.ContainsKey(id))
			return;
		
		callbacks.Add(id, callback);
	}
	
	private Action<int, UnityEngine.Object[]> DequeueCallback(string id)
	{
		if (callbacks.ContainsKey(id))
		{
			Action<int, UnityEngine.Object[]> callback = callbacks[id];
			callbacks.Remove(id);
			return callback;
		}
		
		return null;
	}
}
