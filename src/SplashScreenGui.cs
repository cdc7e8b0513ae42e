/*
 * Starts the app: sets sleep and orientation options, shows the version, starts loading region
 * bundles, initializes the social, language, progress, analytics, purchase and skin services, and
 * plays the intro movie. Bundle loading finishes through OnLoadingComplete, which picks the first
 * scene.
 */
using System.Collections.Generic;
using UnityEngine;

public class SplashScreenGui : MonoBehaviour
{
	public UILabel VersionLabel;

	private void Start()
	{
		this.SetAppConfigs();
		this.VersionLabel.text = string.Concat("v. ", Settings.VersionNumber);
		this.CheckGameFiles();
		FacebookWrap.Instance.InitializeFacebook();
		GooglePlay.InitializeGooglePlay();
		Translator.SetStartupLanguage();
		ProgressManager.Initialize();
		AnalyticsManager.InitializeSocialNetworkReporting();
		IAPManager.Initialize();
		SkinManager.Initialize();
		NetworkTester.IsConnected();
		OneSignal.Init("YOUR_ONESIGNAL_APP_ID", "YOUR_GOOGLE_PROJECT_NUMBER", SplashScreenGui.HandleNotification);
		Handheld.PlayFullScreenMovie("Zalroro_Intro.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.Fill);
	}

	private void SetAppConfigs()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Screen.autorotateToLandscapeLeft = true;
		Screen.autorotateToLandscapeRight = true;
		Screen.autorotateToPortrait = false;
		Screen.autorotateToPortraitUpsideDown = false;
		Screen.orientation = ScreenOrientation.AutoRotation;
	}

	private void CheckGameFiles()
	{
		ExpansionManager.LoadRegionBundlesIfAvailable(this.OnLoadingComplete);
	}

	private void OnLoadingComplete(int loadingState)
	{
		// The loading state is ignored. A missing or empty LastPlay preference sends the player to
		// level 3 through LoadingManager; otherwise MainMenu loads directly.
		if (string.IsNullOrEmpty(PlayerPrefs.GetString("LastPlay")))
		{
			LoadingManager.Instance.LoadLevel(3, false);
		}
		else
		{
			Application.LoadLevel("MainMenu");
		}
	}

	private static void HandleNotification(string message, Dictionary<string, object> additionalData, bool isActive)
	{
	}
}
