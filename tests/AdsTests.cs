/*
 * Exercises the ad and analytics flows end to end. Each test picks the device and scene through
 * the GameTest helpers, sends GUI messages the way buttons would, and advances game time with
 * Host.Frame and Host.Run. It then checks what was recorded: interstitial, banner and video
 * displays, Report entries, custom variables and FacebookWrap events. Steps that need the network
 * bring up a LocalServer and call CheckNetwork so the connectivity check sees it. The
 * "LastAdShown" PlayerPref holds an HH:mm clock time, and the tests set it to put an interstitial
 * inside or outside its interval.
 */
using System;
using System.Linq;
using Playscape.Ads;
using Playscape.Analytics;
using UnityEngine;
using Xunit;

public class AdsTests : GameTest
{
	[Fact]
	public void InterstitialShowsBetweenLevelsWithInputBlockedThenTheLevelLoads()
	{
		using LocalServer server = new LocalServer();
		Handheld();
		Start("DC01_Diner");
		CheckNetwork();
		// Three minutes back is outside the interval. Storing the current time, as the next test
		// does, keeps it inside.
		PlayerPrefs.SetString("LastAdShown", DateTime.Now.AddMinutes(-3).ToString("HH:mm"));

		// With an ad due, pressing next level shows exactly one interstitial at once. It raises
		// the input blocker and holds the loading manager disabled until the ad ends.
		Host.Find("GuiManager").SendMessage("OnPressingNextLevel");
		Assert.Single(Interstitials.Instance.Displays);
		Assert.True(GuiManager.Instance.InputBlocker.activeSelf);
		Assert.False(LoadingManager.Instance.enabled);

		// A single frame finishes the ad: the blocker drops and the ad manager stops reporting an
		// interstitial.
		Host.Frame();
		Assert.False(GuiManager.Instance.InputBlocker.activeSelf);
		Assert.False(AdManager.Instance.IsShowingInterstitial);
		Host.Run(1.0f);
		Assert.Equal("DC02_Propane Refinery", Application.loadedLevelName);

		// The count stays at one, so no second interstitial follows straight after the first.
		Host.Find("GuiManager").SendMessage("OnPressingNextLevel");
		Assert.Single(Interstitials.Instance.Displays);
	}

	[Fact]
	public void LevelLoadsWithoutAnAdOfflineOffAndroidFirstTimeAndWithinTheInterval()
	{
		Handheld();
		Start("MainMenu");
		// Ten minutes back is outside the interval, so this first case fails to show an ad only
		// because no server is up yet.
		PlayerPrefs.SetString("LastAdShown", DateTime.Now.AddMinutes(-10).ToString("HH:mm"));
		CheckNetwork();
		LoadsWithoutAnAd();

		using LocalServer server = new LocalServer();
		// The check runs again now that the server exists, so only the Linux platform can stop the
		// ad.
		CheckNetwork();
		Application.platform = RuntimePlatform.LinuxPlayer;
		LoadsWithoutAnAd();

		Application.platform = RuntimePlatform.Android;
		// With no record at all, the first load shows no ad but still writes LastAdShown.
		PlayerPrefs.DeleteKey("LastAdShown");
		LoadsWithoutAnAd();
		Assert.NotEmpty(PlayerPrefs.GetString("LastAdShown"));

		PlayerPrefs.SetString("LastAdShown", DateTime.Now.ToString("HH:mm"));
		LoadsWithoutAnAd();
	}

	[Fact]
	public void BannerShowsOnceOnAHandheldWithAdsAndHides()
	{
		// The device is not yet handheld here, so no banner display is recorded.
		AdManager.Instance.ShowBanner("Menu");
		Assert.Empty(Banners.Instance.Displays);

		Handheld();
		AdManager.Instance.ShowBanner("Menu");
		// A second request while the banner is showing adds no display.
		AdManager.Instance.ShowBanner("Menu");
		Assert.Single(Banners.Instance.Displays);
		AdManager.Instance.HideBanner();
		Assert.False(Banners.Instance.IsShowing);

		// With AdMode off, a further request adds nothing and the count stays at one.
		Settings.AdMode = false;
		AdManager.Instance.ShowBanner("Menu");
		Assert.Single(Banners.Instance.Displays);
	}

	[Fact]
	public void WatchedVideoGivesTheRewardAndIsReported()
	{
		using LocalServer server = new LocalServer();
		Handheld();
		Start("DC01_Diner");
		CheckNetwork();
		Host.Find("StartingLevelGui").SendMessage("OnClickingAmmoBtn");

		// EndState decides how the next video ends. A failed video must leave unlimited ammo off.
		Videos.Instance.EndState = Videos.State.FAILED;
		Host.Find("BuyPowerupWindow_Ammo").SendMessage("OnPressingWatchMovie");
		Host.Frame();
		Assert.False(MissionManager.Instance.IsUnlimitedAmmoActive);

		Videos.Instance.EndState = Videos.State.DISPLAYED;
		Host.Find("BuyPowerupWindow_Ammo").SendMessage("OnPressingWatchMovie");
		Host.Frame();
		// Both attempts count as displays, but only the one that ended DISPLAYED grants the
		// reward.
		Assert.Equal(2, Videos.Instance.Displays.Count);
		Assert.True(MissionManager.Instance.IsUnlimitedAmmoActive);
		Assert.Equal("3", Report.Instance.CustomVariables["WatchedVideo"]);
		Assert.Contains(new FacebookWrap.Event("WatchedVideo", "WatchedVideo", 3), FacebookWrap.Instance.Events);
	}

	[Fact]
	public void QuittingReportsThePlayTime()
	{
		Handheld();
		// Touching the instance creates the AdManager before time passes, so the 125.5 s are
		// measured from here.
		_ = AdManager.Instance;
		Host.Run(125.5f);
		Host.Quit();

		// 125.5 s gives 125 whole seconds = 2 min 5 s, written "2:5" with no zero padding. The
		// event carries the 2 whole minutes.
		Assert.Equal("2:5", Report.Instance.CustomVariables["PlayTime"]);
		Assert.Contains(new FacebookWrap.Event("PlayTime", null, 2), FacebookWrap.Instance.Events);
	}

	[Fact]
	public void PowerUpLevelStartAndVictoryAreReported()
	{
		Handheld();
		// Ten stars exactly pays for the unlimited-ammo power-up, so the wallet decrease comes
		// first in the reports.
		ProgressManager.SetStars(10);
		Start("DC01_Diner");
		Host.Find("StartingLevelGui").SendMessage("OnClickingAmmoBtn");
		Host.Find("BuyPowerupWindow_Ammo").SendMessage("OnPressingBuyWithStars");
		Host.Find("StartingLevelGui").SendMessage("OnClickingStartBtn");
		// Four seconds passes the 3 s countdown, so the mission is running before the zombies are
		// hit.
		Host.Run(4.0f);
		foreach(string zombie in new[] { "Zombie1", "Zombie2" })
		{
			// ShotsFired is raised by hand because Hit is called directly rather than through a
			// shot.
			Player.Instance.ShotsFired++;
			Find<Character>(zombie).Hit(Find<Character>(zombie).GetPosition(), Vector3.forward);
		}
		Host.Run(1.0f);

		Assert.Equal(new[] { "ReportWalletOperation(DECREASE, UnlimitedAmmo, , 10, stars, , , , , SUCCESS, )", "ReportLevelStarted(1, {Stars=0})", "ReportWalletOperation(INCREASE, LevelCompleted, , 3, stars, , , , , SUCCESS, )", "ReportLevelCompleted(1, {Stars=3})" }, Reports());
	}

	[Fact]
	public void ReportsReachTheAnalyticsWithTheirValuesOnlyOnAHandheldAndStepsOnlyAfterAStart()
	{
		// Off a handheld, no report, custom variable or Facebook event is recorded.
		ReportAll();
		Assert.Empty(Reports());
		Assert.Empty(Report.Instance.CustomVariables);
		Assert.Empty(FacebookWrap.Instance.Events);

		Handheld();
		ReportAll();
		// The "Early" flow step, sent before any flow start, is missing. Only the step after
		// StartNewFlow(Store) shows up.
		Assert.Equal(new[]
		{
			"InitSocial(FACEKBOOK)", "ReportSocialLoginSuccess(False, user1)", "ReportSocialLoginFailed(False)",
			"ReportLevelStarted(4, {Stars=2})", "ReportLevelCompleted(4, {Stars=3})", "ReportLevelFailed(5, {})",
			"ReportRatingDialogShow()", "ReportRatingDialogYes()", "ReportRatingDialogNo()", "ReportAchievementUnlocked(ZombieKiller, {})",
			"ReportPurchaseStarted(PurchaseItem OneHundredStars stars_100 consumable)",
			"ReportPurchaseSuccess(PurchaseItem OneHundredStars stars_100 consumable, 1, , 1234, order1)",
			"ReportPurchaseFailed(PurchaseItem  , cancelled)",
			"ReportWalletOperation(INCREASE, StarsBought, , 100, stars, , , , , SUCCESS, )",
			"ReportWalletOperation(DECREASE, QuickReload, , 10, stars, , , , , SUCCESS, )",
			"StartNewFlow(Store)", "ReportFlowStep(Store, Step, , {})"
		}, Reports());
		Assert.Equal("Value", Report.Instance.CustomVariables["Key"]);
		// Only the three level reports reach Facebook, each under the LevelId parameter.
		Assert.Equal(new[] { "LevelStarted LevelId 4", "LevelCompleted LevelId 4", "LevelFailed LevelId 5" }, FacebookWrap.Instance.Events.Select(e => e.Name + " " + e.Parameter + " " + e.Value));
	}

	/// <summary>
	/// Calls every AnalyticsManager reporting entry once, in a fixed order, with a flow step before
	/// any flow start.
	/// </summary>
	private static void ReportAll()
	{
		AnalyticsManager.ReportFlowStep("Early");
		AnalyticsManager.InitializeSocialNetworkReporting();
		AnalyticsManager.ReportFacebookLoginSuccess("user1");
		AnalyticsManager.ReportFacebookLoginFailed();
		AnalyticsManager.ReportCustomVariable("Key", "Value");
		AnalyticsManager.ReportLevelStarted(4, 2);
		AnalyticsManager.ReportLevelCompleted(4, 3);
		AnalyticsManager.ReportLevelFailed(5);
		AnalyticsManager.ReportRateUsDialogShow();
		AnalyticsManager.ReportRateUsDialogYes();
		AnalyticsManager.ReportRateUsDialogNo();
		AnalyticsManager.ReportAchievementUnlocked("ZombieKiller");
		AnalyticsManager.ReportPurchaseStarted("stars_100", "OneHundredStars");
		AnalyticsManager.ReportPurchaseSuccess("stars_100", "OneHundredStars", 1234, "order1");
		AnalyticsManager.ReportPurchaseFailed("cancelled");
		AnalyticsManager.ReportWalletIncrease(100, "StarsBought");
		AnalyticsManager.ReportWalletDecrease(10, "QuickReload");
		AnalyticsManager.ReportFlowStart("Store");
		AnalyticsManager.ReportFlowStep("Step");
	}

	private static string[] Reports()
	{
		// String forms let whole report sequences be compared, order included.
		return Report.Instance.Reports.Select(r => r.ToString()).ToArray();
	}

	/// <summary>
	/// Lets the network check's 3 s pass, then checks and waits for the answer.
	/// </summary>
	private static void CheckNetwork()
	{
		// Waiting 3 s lets a new check start. IsConnected answers from the previous check, so its
		// result is dropped and the frame lets the new answer arrive.
		Host.Run(3.0f);
		NetworkTester.IsConnected();
		Host.Frame();
	}

	private static void LoadsWithoutAnAd()
	{
		// Waits 3 s before each attempt. No interstitial may display, and the loading manager is
		// enabled, so the level loads directly.
		Host.Run(3.0f);
		AdManager.Instance.LoadLevelThroughAds(4);
		Assert.Empty(Interstitials.Instance.Displays);
		Assert.True(LoadingManager.Instance.enabled);
	}
}
