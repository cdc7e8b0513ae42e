/*
 * Covers a level's life cycle: the fade between scenes, story scenes, the start screen and
 * countdown, power-up purchases, the HUD and settings, and the win and lose screens. Send delivers
 * a GUI message and steps one frame. Command runs console command lines through Program.Run.
 * StartMission starts DC01 and waits past the 3 s countdown. Assertions read labels, sprites,
 * Time.timeScale, PlayerPrefs and ProgressManager. Bullet counts come from a ten-bullet mission:
 * ten shots without the kills lose it.
 */
using System.Linq;
using Playscape.Ads;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
	/// <summary>
	/// The extra frame lets the message's effects show up before the caller asserts.
	/// </summary>
	private static void Send(string name, string method)
	{
		Host.Find(name).SendMessage(method);
		Host.Frame();
	}

	/// <summary>
	/// Each repetition runs the whole line again. For example, ("shoot", 10) fires ten shots.
	/// </summary>
	private static void Command(string line, int times = 1)
	{
		for(int i = 0; i < times; i++)
			Program.Run(line.Split(' '));
	}

	private static void StartMission()
	{
		Start("DC01_Diner");
		Send("StartingLevelGui", "OnClickingStartBtn");
		// 3.1 s is just past the 3 s countdown, after which the mission counts as started.
		Host.Run(3.1f);
	}

	[Fact]
	public void LoadingFadesOutThenInAndTheEndButtonsLoadTheirScenes()
	{
		Start("DC02_Propane Refinery");
		Send("GuiManager", "OnPressingNextLevel");
		// At 0.25 s the old scene is still loaded and fading, so alpha sits mid-range.
		Host.Run(0.25f);
		Assert.Equal("DC02_Propane Refinery", Application.loadedLevelName);
		Assert.InRange(GUI.color.a, 0.3f, 0.7f);

		// By 0.55 s in total the next scene is loaded and the loading manager is still fading in.
		// A further 0.6 s ends the fade.
		Host.Run(0.3f);
		Assert.Equal("DC03_Downtown", Application.loadedLevelName);
		Assert.True(LoadingManager.Instance.enabled);
		Host.Run(0.6f);
		Assert.False(LoadingManager.Instance.enabled);

		Player player = Player.Instance;
		// Retry reloads the same scene with a fresh Player instance.
		Send("GuiManager", "OnPressingRetry");
		Host.Run(1.0f);
		Assert.Equal("DC03_Downtown", Application.loadedLevelName);
		Assert.NotSame(player, Player.Instance);

		Send("GuiManager", "OnPressingBack");
		Host.Run(1.0f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.True(MainMenu.Instance.RegionWindow.activeSelf);
	}

	[Fact]
	public void StoryComesBeforeLevelOneAndAfterARegionsLastLevelWhenFirstSeen()
	{
		Start("MainMenu");
		// From the menu with no progress, this level goes through StoryScene first, and Continue
		// then loads DC01.
		LoadingManager.Instance.LoadLevel(3);
		Host.Run(1.0f);
		Assert.Equal("StoryScene", Application.loadedLevelName);
		Send("StoryGui", "OnClickingContinue");
		Host.Run(1.0f);
		Assert.Equal("DC01_Diner", Application.loadedLevelName);

		ProgressManager.SetProgress(10);
		Start("DC10_Escape");
		// Retry on a region's last level shows no story. Next level then shows it once and returns
		// to the menu's region window.
		Send("GuiManager", "OnPressingRetry");
		Host.Run(1.0f);
		Assert.Equal("DC10_Escape", Application.loadedLevelName);
		Send("GuiManager", "OnPressingNextLevel");
		Host.Run(1.0f);
		Assert.Equal("StoryScene", Application.loadedLevelName);
		Send("StoryGui", "OnClickingContinue");
		Host.Run(1.0f);
		Assert.True(MainMenu.Instance.RegionWindow.activeSelf);
		Assert.Equal(12, MainMenu.LastLevelId);

		ProgressManager.SetProgress(11);
		Start("DC10_Escape");
		// With progress 11, the next-area button goes straight to the menu's region window.
		Send("GuiManager", "OnPressingNextArea");
		Host.Run(1.0f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.True(MainMenu.Instance.RegionWindow.activeSelf);
	}

	[Fact]
	public void StartScreenShowsTheLevelAndCountsDownToTheMission()
	{
		ProgressManager.SetScoreForLevel(1, 1500);
		// 1500 points and 2 stars show as the score label and the first two of the three star
		// sprites.
		ProgressManager.SetNoOfStarsForLevel(1, 2);
		Start("DC01_Diner");
		StartingLevelGui start = Find<StartingLevelGui>("StartingLevelGui");

		Assert.Equal("1", start.LevelNoLabel.text);
		Assert.Equal("AK-small-Active", start.WeaponTypeSprite.spriteName);
		Assert.Equal("LvSign_01", start.MapTypeSprite.spriteName);
		Assert.Equal("RegionBKG-01", start.MapBackground.mainTexture.name);
		Assert.Equal("1500", start.ScoreLabel.text);
		Assert.Equal(new[] { true, true, false }, start.StarSprites.Select(s => s.enabled));

		Send("StartingLevelGui", "OnClickingStartBtn");
		Assert.False(start.LevelInfoContainers[0].activeSelf);
		Assert.Equal("CountDown3", start.CountDownTexture.mainTexture.name);
		// At 2.0 s the mission has not started and no LastPlay is saved. By 3.1 s both have
		// happened.
		Host.Run(2.0f);
		Assert.False(MissionManager.Instance.IsMissionStarted);
		Assert.False(PlayerPrefs.HasKey("LastPlay"));
		Host.Run(1.1f);
		Assert.True(MissionManager.Instance.IsMissionStarted);
		Assert.True(PlayerPrefs.HasKey("LastPlay"));
	}

	[Fact]
	public void EscapeOnTheStartScreenOpensTheSettingsOnlyWithNoWindowOpen()
	{
		Start("DC01_Diner");
		Send("StartingLevelGui", "OnClickingAmmoBtn");
		// Escape with a window open only closes that window, and the settings stay hidden.
		Host.PressKey(KeyCode.Escape);
		Host.Frame();
		Assert.False(Host.Find("BuyPowerupWindow_Ammo").activeSelf);
		Assert.False(Host.Find("SettingsWindowGui").activeSelf);

		Send("StartingLevelGui", "OnClickingShopBtn");
		Host.PressKey(KeyCode.Escape);
		Host.Frame();
		Assert.False(Host.Find("ShopGui").activeSelf);
		Assert.False(Host.Find("SettingsWindowGui").activeSelf);

		// With no window open, Escape opens the settings and pauses the game with timeScale 0.
		Host.PressKey(KeyCode.Escape);
		Host.Frame();
		Assert.True(Host.Find("SettingsWindowGui").activeSelf);
		Assert.Equal(0f, Time.timeScale);
	}

	[Fact]
	public void PowerUpsCostTenStarsElseTheShopOpensOnTwoHundredStars()
	{
		ProgressManager.SetStars(15);
		Start("DC01_Diner");
		Send("StartingLevelGui", "OnClickingAmmoBtn");
		Assert.True(Host.Find("WatchAdOffline").activeSelf);
		Assert.False(Host.Find("WatchAdOnline").activeSelf);
		// Buying with 15 stars leaves 15 − 10 = 5, and the unsaved change is −10.
		Send("BuyPowerupWindow_Ammo", "OnPressingBuyWithStars");

		Assert.True(MissionManager.Instance.IsUnlimitedAmmoActive);
		Assert.False(Host.Find("BuyPowerupWindow_Ammo").activeSelf);
		Assert.Equal("Button-Icon_ScheckMark", Find<UISprite>("AmmoPlusSign").spriteName);
		Assert.Equal(5, ProgressManager.GetStars());
		Assert.Equal("5", Find<UILabel>("StarCounter").text);
		Assert.Equal(-10, ProgressManager.GetUnsavedStars());

		Send("StartingLevelGui", "OnClickingReloadBtn");
		// 5 stars cannot pay 10, so the out-of-stars view shows. After 2 s the shop opens on the
		// 200-star product and no stars are spent.
		Send("BuyPowerupWindow_Reload", "OnPressingBuyWithStars");
		Assert.True(Find<BuyPowerupWindow>("BuyPowerupWindow_Reload").OutOfStarsContainer.activeSelf);
		Host.Run(2.0f);
		Assert.False(Host.Find("BuyPowerupWindow_Reload").activeSelf);
		Assert.True(Host.Find("ShopGui").activeSelf);
		Assert.Contains("purchaseProduct two_hundred_stars", GoogleIAB.Calls);
		Assert.False(MissionManager.Instance.IsZeroReloadTimeActive);
		Assert.Equal(5, ProgressManager.GetStars());
	}

	[Fact]
	public void PowerUpVideoIsOfferedOnlineAndRewards()
	{
		SystemInfo.deviceType = DeviceType.Handheld;

		using(new LocalServer())
		{
			Start("DC01_Diner");
			// While the server is up, the check's answer arrives after a frame, so the window
			// offers the online video.
			NetworkTester.IsConnected();
			Host.Frame();
			Send("StartingLevelGui", "OnClickingReloadBtn");
			Assert.True(Host.Find("WatchAdOnline").activeSelf);
			Send("BuyPowerupWindow_Reload", "OnPressingWatchMovie");
			Host.Frame();
		}

		Assert.Single(Videos.Instance.Displays);
		Assert.True(MissionManager.Instance.IsZeroReloadTimeActive);
		Assert.False(Host.Find("BuyPowerupWindow_Reload").activeSelf);
	}

	[Fact]
	public void HudShowsObjectivesScoreBulletsAndThePauseWindow()
	{
		StartMission();
		Assert.Equal("Kill zombies 0/2", Find<UILabel>("ObjectiveLabel").text);
		// The hit command uses one of the ten bullets, giving x9, and scores 100 for the kill.
		Command("hit Zombie1");
		Assert.Equal("Kill zombies 1/2", Find<UILabel>("ObjectiveLabel").text);
		Assert.Equal("100", Find<UILabel>("CurrentScoreLabel").text);
		Assert.Equal("x9", Find<UILabel>("BulletLabel").text);

		Command("key Escape");
		Assert.True(Host.Find("SettingsWindowGui").activeSelf);
		Assert.Equal(0f, Time.timeScale);
		Find<UIToggle>("SoundToggle").value = true;
		Send("MusicToggle", "OnClick");
		Find<UISlider>("ScopeSpeedSlider").value = 1f;
		Send("SettingsWindowGui", "OnClickingHideSettingsWindow");
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(0, PlayerPrefs.GetInt("IsPlayingSounds"));
		Assert.Equal(0, PlayerPrefs.GetInt("IsPlayingMusic"));
		Assert.Equal(ScopeMovement.DragSpeedMax, PlayerPrefs.GetFloat("ScopeSpeed"));

		MessagePump.Instance.SendMsg("OnStartingScreenShake");
		Host.Frame();
		// Shake offsets the HUD text on the next frame, and the offset is back at zero after 0.5
		// s.
		Assert.NotEqual(Vector2.zero, Find<UIAnchor>("HudTextContainer").relativeOffset);
		Host.Run(0.5f);
		Assert.Equal(Vector2.zero, Find<UIAnchor>("HudTextContainer").relativeOffset);
		MessagePump.Instance.SendMsg("OnStarsAddedWithVideo");
		Assert.True(Host.Find("StarsAddedWindow").activeSelf);
	}

	[Fact]
	public void BulletsShowInfiniteOrFlashTheLastThree()
	{
		Start("DC01_Diner");
		MissionManager.Instance.ActivateUnlimitedAmmo();
		Send("StartingLevelGui", "OnClickingStartBtn");
		Host.Run(3.1f);
		// With unlimited ammo, 12 shots lose nothing. The infinite sprite replaces the count and
		// the last bullet sprite stays on.
		Command("shoot", 12);
		Assert.True(Find<UISprite>("BulletInfinite").enabled);
		Assert.False(Find<UILabel>("BulletLabel").enabled);
		Assert.True(Find<UISprite>("Bullet9").enabled);
		Assert.False(Host.Find("LoseScreenGui").activeSelf);

		StartMission();
		Command("shoot", 6);
		Host.Run(0.5f);
		Assert.False(Find<UISprite>("FlashBullet0").enabled);
		// The seventh shot leaves 10 − 7 = 3 bullets, where flashing begins.
		Command("shoot");
		Assert.Equal("x3", Find<UILabel>("BulletLabel").text);
		Assert.False(Find<UISprite>("Bullet3").enabled);
		// Sampling 12 frames catches FlashBullet2 both on and off, so it blinks. FlashBullet3
		// stays off.
		bool[] flashes = Enumerable.Range(0, 12).Select(i => { Host.Frame(); return Find<UISprite>("FlashBullet2").enabled; }).ToArray();
		Assert.Contains(true, flashes);
		Assert.Contains(false, flashes);
		Assert.False(Find<UISprite>("FlashBullet3").enabled);
	}

	[Fact]
	public void WinningSavesTheResultsAndShowsScoreAndStars()
	{
		ProgressManager.SetStars(4);
		StartMission();
		Command("hit Zombie1");
		// Two kills give 2 × 100 = 200 points, 3 stars and 4 + 3 = 7 stars in the wallet, with 3
		// unsaved, plus one cloud save.
		Command("hit Zombie2");

		Assert.True(Host.Find("VictoryScreenGui").activeSelf);
		Assert.Equal("200", Find<VictoryScreenGui>("VictoryScreenGui").ScoreLabel.text);
		Assert.Equal(1, ProgressManager.GetProgress());
		Assert.Equal(200, ProgressManager.GetScoreForLevel(1));
		Assert.Equal(3, ProgressManager.GetNoOfStarsForLevel(1));
		Assert.Equal(2, ProgressManager.GetZombiesKilledForLevel(1));
		Assert.Equal(7, ProgressManager.GetStars());
		Assert.Equal("7", Find<UILabel>("StarCounter").text);
		Assert.Equal(3, ProgressManager.GetUnsavedStars());
		Assert.Equal(1, GooglePlay.CloudSaves);
	}

	[Fact]
	public void LosingToTheBulletLimitShowsTheReasonStatsAndLaughingZombie()
	{
		StartMission();
		// Ten shots with no kill run out of bullets and show the escapes as 0 of 3.
		Command("shoot", 10);
		Host.Frame();
		LoseScreenGui lose = Find<LoseScreenGui>("LoseScreenGui");
		Assert.True(lose.gameObject.activeSelf);
		Assert.Equal("Out of bullets!", lose.LoseHeader.text);
		Assert.Equal("0", lose.BulletsLabel.text);
		Assert.Equal("0/3", lose.ZombieLabel.text);
		Assert.False(lose.NextLevelBtn.GetComponent<UIImageButton>().isEnabled);

		Animator zombie = Find<Animator>("EndOfMissionZombie");
		// The end zombie keeps animation state 0 until after 2.4 s and is at 1 by 2.6 s.
		// OnMoveInDone moves it to 2.
		Host.Run(2.4f);
		Assert.Equal(0, zombie.GetInteger("AnimationState"));
		Host.Run(0.2f);
		Assert.Equal(1, zombie.GetInteger("AnimationState"));
		zombie.SendMessage("OnMoveInDone");
		Assert.Equal(2, zombie.GetInteger("AnimationState"));
	}

	[Fact]
	public void LoseReasonPrefersBulletsToEscapes()
	{
		StartMission();
		MissionManager.Instance.CurrentEscapes = 3;
		// Escapes at the limit and no bullets left: the bullets reason wins and only the bullets
		// label turns red.
		Command("shoot", 10);
		Host.Frame();
		LoseScreenGui lose = Find<LoseScreenGui>("LoseScreenGui");
		Assert.Equal("Out of bullets!", lose.LoseHeader.text);
		Assert.Equal(Color.red, lose.BulletsLabel.color);
		Assert.NotEqual(Color.red, lose.ZombieLabel.color);

		// Host.Start lets a run-away mission be added before the first frame, so that escapes
		// alone can end the level.
		Host.Start("DC01_Diner");
		Mission escapes = Host.Find("MissionManager").AddComponent<Mission>();
		escapes.Style = MissionStyle.RunAwayAction;
		MissionManager.Instance.ArrayOfMission = new[] { Find<Mission>("Mission"), escapes };
		Host.Frame();
		Send("StartingLevelGui", "OnClickingStartBtn");
		Host.Run(3.1f);
		// Reaching 3 escapes with all 10 bullets unused loses for escapes.
		MissionManager.Instance.CurrentEscapes = 3;
		Host.Run(0.1f);
		lose = Find<LoseScreenGui>("LoseScreenGui");
		Assert.Equal("Too many zombies escaped!", lose.LoseHeader.text);
		Assert.Equal("10", lose.BulletsLabel.text);
		Assert.Equal("3/3", lose.ZombieLabel.text);
	}

	[Fact]
	public void LevelEndsOnceAndALastKillWithTheLastBulletWins()
	{
		StartMission();
		// Eight shots plus two killing hits use all 10 bullets. The last kill wins, and the two
		// shots after it trigger no loss.
		Command("shoot", 8);
		Command("hit Zombie1");
		Command("hit Zombie2");
		Command("shoot", 2);
		Assert.True(Host.Find("VictoryScreenGui").activeSelf);
		Assert.False(Host.Find("LoseScreenGui").activeSelf);
		Assert.Equal(2, ProgressManager.GetTotalKillCount());

		StartMission();
		// Once out of bullets the level is lost. Later hits neither win nor add kills, so the
		// total stays at the first mission's 2.
		Command("shoot", 10);
		Command("hit Zombie1");
		Command("hit Zombie2");
		Assert.True(Host.Find("LoseScreenGui").activeSelf);
		Assert.False(Host.Find("VictoryScreenGui").activeSelf);
		Assert.Equal(2, ProgressManager.GetTotalKillCount());
	}
}
