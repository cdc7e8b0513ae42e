/*
 * Singleton MonoBehaviour that can put an interstitial ad between levels, shows and hides a bottom
 * banner, plays rewarded videos and reports play time on quit. LoadLevelThroughAds stores the
 * target level and either loads it at once or shows an interstitial. When the interstitial ends,
 * the event wired by SetupAdEvents loads that stored level and lifts the input block. The time of
 * the last ad is kept in PlayerPrefs as "HH:mm" and keeps interstitials at least adInterval
 * minutes apart.
 */
using System;
using UnityEngine;
using Playscape;
using Playscape.Ads;
using Playscape.Analytics;

public class AdManager : MonoBehaviour
{	
	private static AdManager instance;

	#region Properties
	/// <summary>
	/// Created lazily on first access: makes a GameObject that survives scene loads, adds this
	/// component and subscribes the ad end events, so each created instance subscribes once.
	/// </summary>
	public static AdManager Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject go = new GameObject("AdManager");
				instance = go.AddComponent<AdManager>();
				instance.SetupAdEvents();
				
				DontDestroyOnLoad(go);
			}
			
			return instance;
		}
	}
	public bool IsShowingInterstitial
	{
		get { return isShowingInterstitial; }
	}
	#endregion
	
	#region Private properties
	private int levelToLoad;
	private bool isShowingBanner;
	private bool isShowingInterstitial;
	private Action videoWatchedCallback;
	/// <summary>
	/// Minutes that must pass since the stored ad time; the check is strictly greater, so with 2 an
	/// ad needs at least 3 minutes.
	/// </summary>
	private int adInterval = 2;
	#endregion
	
	//This is necessary to reset the singleton variable else on the next play session you would have a null reference 
	private void OnDestroy()
	{
		instance = null;
	}
	
	private void Update()
	{
		// While an interstitial is up, Escape acts as the Android back key and is passed to the ad
		// layer.
		if (isShowingInterstitial && Input.GetKeyDown(KeyCode.Escape))
			Interstitials.Instance.OnBackPressed();
	}
	
	private void OnApplicationQuit()
	{
		// Time.time is seconds since startup; e.g. 125 s gives minutes 2 and seconds 5, reported
		// as "2:5" with no zero padding.
		int seconds = (int)Time.time;
		int minutes = (int)(seconds / 60f);
		seconds -= minutes * 60;
		string playTime = minutes + ":" + seconds;
		
		AnalyticsManager.ReportCustomVariable("PlayTime", playTime);
		FacebookWrap.Instance.SendEvent("PlayTime", (float)minutes);
	}
	
	public void LoadLevelThroughAds(int levelId)
	{
		levelToLoad = levelId;
		InterstitialAdCheckup();
	}
	
	public void PlayVideo(string placement, Action callback)
	{
		// Only one callback is held; a later PlayVideo replaces one whose video has not yet
		// finished.
		videoWatchedCallback = callback;
		
		Videos.Instance.Display(Videos.Kind.Rewarded, placement);
	}
	
	public void ShowBanner(string placement)
	{
        if (SystemInfo.deviceType != DeviceType.Handheld)
        {
            return;
        }
        
		if (!Settings.AdMode)
			return;
		
		// Keeps a second banner from being displayed; HideBanner clears this flag.
		if (isShowingBanner)
			return;
		
		Banners.Instance.Display(Banners.BannerAlignment.BottomCenter, placement);
		isShowingBanner = true;
	}
	
	public void HideBanner()
	{
        if (SystemInfo.deviceType != DeviceType.Handheld)
        {
            return;
        }
        
		if (!Settings.AdMode)
			return;
		
		isShowingBanner = false;
		Banners.Instance.Hide();
	}
	
	private void SetupAdEvents()
	{
        if (SystemInfo.deviceType != DeviceType.Handheld)
        {
            return;
        }
        
		// Fires for any end state, so the stored level loads whether or not the ad was actually
		// shown.
		Interstitials.Instance.OnDisplayEnded += (state, kind) => {
			LoadNextLevel();
		};
		Videos.Instance.OnDisplayEnded += (state, kind) => {
			if (state == Videos.State.DISPLAYED)
				VideoHasBeenWatched();
		};
	}
	
	private void InterstitialAdCheckup()
	{
		// Off Android or with ads disabled, the level loads directly with no ad.
		if (!Settings.AdMode || Application.platform != RuntimePlatform.Android)
		{
			LoadingManager.Instance.LoadLevel(levelToLoad, false);
			return;
		}
		
		if (!ShouldShowAd())
		{
			LoadingManager.Instance.LoadLevel(levelToLoad, false);
			return;
		}
		
		Interstitials.Instance.Display(Interstitials.Kind.Preroll, "BetweenLevels");
		
		if (GuiManager.Instance != null)
			GuiManager.Instance.ToggleInputBlock(true);
		else if (MainMenu.Instance != null)
			MainMenu.Instance.ToggleInputBlock(true);
		
		// The stored time starts the next interval; isShowingInterstitial turns on Escape handling
		// in Update until LoadNextLevel clears it.
		StoreLastAdShown();
		isShowingInterstitial = true;
	}

	private bool ShouldShowAd()
	{
		if (!NetworkTester.IsConnected())
			return false;
		
		string lastAdShown = PlayerPrefs.GetString("LastAdShown", string.Empty);
		// With no stored time, as on first run, the current time is saved and no ad is shown, so
		// the first ad waits a full interval.
		if (string.IsNullOrEmpty(lastAdShown))
		{
			StoreLastAdShown();
			return false;
		}
		
		string[] timeAndDate = lastAdShown.Split(':');
		if (timeAndDate.Length < 2)
		{
			StoreLastAdShown();
			return false;
		}
		
		// Example: stored "23:59" and now 00:02 give (2 - 1439 + 1440) % 1440 = 3, which exceeds
		// 2, so an ad is shown.
		int hour = Convert.ToInt32(timeAndDate[0]);
		int minutes = Convert.ToInt32(timeAndDate[1]);
		// Minutes since the last ad, also across the hour and midnight
		if ((DateTime.Now.Hour * 60 + DateTime.Now.Minute - hour * 60 - minutes + 1440) % 1440 > adInterval)
			return true;
		
		return false;
	}
	
	private void StoreLastAdShown()
	{
		string currentTime = DateTime.Now.ToString("HH:mm");
		PlayerPrefs.SetString("LastAdShown", currentTime);
	}
	
	private void VideoHasBeenWatched()
	{
		AnalyticsManager.ReportCustomVariable("WatchedVideo", SceneInfo.GetCurrentLevelId().ToString());
		FacebookWrap.Instance.SendEvent("WatchedVideo", "WatchedVideo", SceneInfo.GetCurrentLevelId());
		videoWatchedCallback();
	}

	private void LoadNextLevel()
	{
		if (GuiManager.Instance != null)
			GuiManager.Instance.ToggleInputBlock(false);
		else if (MainMenu.Instance != null)
			MainMenu.Instance.ToggleInputBlock(false);
		
		isShowingInterstitial = false;
		LoadingManager.Instance.LoadLevel(levelToLoad, false);
	}
}
