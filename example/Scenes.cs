/*
 * Builds each scene's objects in code for the host: Register maps scene names to builder methods,
 * and a builder creates GameObjects, adds the game's components and fills their public fields as a
 * scene file would. Scene builders are assembled from part builders such as BuildShop and
 * BuildGuiManager, and each scene builder ends with BuildLoadingManager, so every scene gets its
 * own LoadingManager. Every object is created through Child, with Make, Label, Sprite, Toggle and
 * PopIn layered on it, so an object's name, parent and starting active state are set in one place.
 * Program's commands reach objects through Host.Find by these names, so renaming an object changes
 * which command reaches it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scenes' builders: the objects each scene file would hold, with blank art, wired as the
/// editor would wire them. Objects are named after their main script.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Registers the scenes built into the game: the splash screen, the main menu, the story scene
	/// and region 0's levels; a loaded region bundle's levels use the same level layout.
	/// </summary>
	public static void Register()
	{
		Host.RegisterScene("SplashScreen", BuildSplashScreen);
		Host.RegisterScene("MainMenu", BuildMainMenu);
		Host.RegisterScene("StoryScene", BuildStoryScene);

		// Scene indices 3 through 12 give ten level scenes, all built by BuildLevel;
		// SceneInfo.GetSceneName turns each index into the name it is registered under.
		for(int i = 3; i <= 12; i++)
		{
			Host.RegisterScene(SceneInfo.GetSceneName(i), BuildLevel);
		}

		// Host also keeps BuildLevel as its default builder, which is how a loaded region bundle's
		// levels get the same layout.
		Host.DefaultScene = BuildLevel;
	}

	#region Scenes

	private static void BuildSplashScreen()
	{
		// A null parent makes the GUI a root object, which Program's SceneEnding handler looks up
		// by the name SplashScreenGui.
		SplashScreenGui splash = Make<SplashScreenGui>("SplashScreenGui", null);
		splash.VersionLabel = Label(splash.gameObject, "VersionLabel");
		BuildLoadingManager();
	}

	private static void BuildStoryScene()
	{
		Make<StoryGui>("StoryGui", null);
		BuildLoadingManager();
	}

	private static void BuildMainMenu()
	{
		MainMenu menu = Make<MainMenu>("MainMenu", null);
		menu.KillCountLabel = Label(menu.gameObject, "KillCountLabel");
		// Both start inactive: MainMenu.Start shows RegionWindow only when ShouldGotoRegionWindow
		// is set, and ToggleInputBlock shows InputBlocker while an ad plays.
		menu.InputBlocker = Child(menu.gameObject, "InputBlocker", false);
		menu.RegionWindow = Child(menu.gameObject, "RegionWindow", false);

		BuildStarBooster();
		// The returned shop is not kept here; it stays in the scene as an inactive root object
		// named ShopGui.
		BuildShop();
		BuildLoadingManager();
	}

	/// <summary>
	/// One layout for every level: a kill mission for the two zombies, with a bullet limit and an
	/// escape limit.
	/// </summary>
	private static void BuildLevel()
	{
		MissionManager missionManager = Make<MissionManager>("MissionManager", null);
		Mission mission = Make<Mission>("Mission", missionManager.gameObject);
		mission.Style = MissionStyle.KillAction;
		// With TargetCount 2 and BulletRestriction 10, the level is won once both zombies' kills
		// are reported, and lost once ten shots are counted with a kill still missing, unless
		// unlimited ammo is active. MissionManager checks for victory first, so a tenth shot that
		// makes the second kill still wins.
		mission.TargetCount = 2;
		mission.ObjectiveKey = "KillObjective";
		missionManager.ArrayOfMission = new Mission[] { mission };
		missionManager.BulletRestriction = 10;
		missionManager.EscapeLimit = 3;

		// The player sits at the origin with no parent; Program's hit and shoot commands do
		// nothing unless an object named Player is found.
		Make<Player>("Player", null);

		GameObject mainCamera = new GameObject("MainCamera");
		// Unity's Camera.main looks cameras up by this tag.
		mainCamera.tag = "MainCamera";
		mainCamera.AddComponent<Camera>();

		BuildGuiManager();
		BuildStartingLevelGui();
		BuildStarBooster();

		NarrativeRadio radio = Make<NarrativeRadio>("NarrativeRadio", null);
		radio.RadioContainer = Child(radio.gameObject, "RadioContainer", true);

		// Each zombie starts farther down the z axis than its end point, so at a rotation of 180
		// degrees about y it walks toward the player at the origin: Zombie1 goes from z 20 to z
		// 12.
		BuildZombie("Zombie1", new Vector3(-3, 0, 20), new Vector3(-3, 0, 12), ZombieTypes.Male);
		BuildZombie("Zombie2", new Vector3(4, 0, 24), new Vector3(4, 0, 14), ZombieTypes.Female);
		BuildLoadingManager();
	}

	#endregion

	#region Scene parts

	private static void BuildLoadingManager()
	{
		LoadingManager loading = Make<LoadingManager>("LoadingManager", null);
		// If Resources.Load finds no texture it returns null, and the cast passes that null on
		// without throwing.
		loading.BlackPixel = (Texture2D)Resources.Load("BlackPixel", typeof(Texture2D));
	}

	private static void BuildStarBooster()
	{
		StarBoosterGui starBooster = Make<StarBoosterGui>("StarBoosterGui", null);
		starBooster.StarCounter = Label(starBooster.gameObject, "StarCounter");
	}

	private static ShopGui BuildShop()
	{
		ShopGui shop = Make<ShopGui>("ShopGui", null);
		// Make creates the object active, so in Unity adding ShopGui runs its Awake before this
		// line hides the shop; children added later sit under an inactive parent until the shop is
		// shown.
		shop.gameObject.SetActive(false);
		shop.DefaultContainer = Child(shop.gameObject, "DefaultContainer", true);
		shop.SkinContainer = Child(shop.gameObject, "SkinContainer", false);
		shop.AdFreeIcon = Sprite(shop.DefaultContainer, "AdFreeIcon", "Icon_AdFree");
		shop.ShopItemPrices = new UILabel[4];

		for(int i = 0; i < shop.ShopItemPrices.Length; i++)
		{
			// Labels are named after IAPManager.Products values 1 through 4, so value 0 gets no
			// price label.
			shop.ShopItemPrices[i] = Label(shop.DefaultContainer, "Price" + (IAPManager.Products)(i + 1));
		}

		shop.SkinStoreBtns = new SkinStoreBtn[11];

		for(int i = 0; i < shop.SkinStoreBtns.Length; i++)
		{
			// Buttons are named after SkinManager.Skins values 0 through 10, one for each of the
			// 11 slots, and are parented to SkinContainer.
			SkinStoreBtn button = Make<SkinStoreBtn>("SkinStoreBtn_" + (SkinManager.Skins)i, shop.SkinContainer);
			button.AvailableContainer = Child(button.gameObject, "AvailableContainer", true);
			button.ActiveSprite = Sprite(button.AvailableContainer, "ActiveSprite", "Skin_Active");
			button.DownloadSprite = Sprite(button.AvailableContainer, "DownloadSprite", "Skin_Download");
			// The locked sprite hangs directly off the button, so it can show while
			// AvailableContainer, and with it the active and download sprites, is hidden.
			button.LockedSprite = Sprite(button.gameObject, "LockedSprite", "Skin_Locked");
			button.StarBuyBtn = Child(button.gameObject, "StarBuyBtn", true);
			button.StarPriceLabel = Label(button.StarBuyBtn, "StarPriceLabel");
			button.DescriptionLabel = Label(button.gameObject, "DescriptionLabel");
			shop.SkinStoreBtns[i] = button;
		}

		SkinInfoWindow skinInfo = Make<SkinInfoWindow>("SkinInfoWindow", shop.gameObject);
		skinInfo.gameObject.SetActive(false);
		skinInfo.BuyContainer = Child(skinInfo.gameObject, "BuyContainer", false);
		skinInfo.UnableToBuyContainer = Child(skinInfo.gameObject, "UnableToBuyContainer", false);
		skinInfo.DownloadContainer = Child(skinInfo.gameObject, "DownloadContainer", false);
		skinInfo.DownloadingContainer = Child(skinInfo.gameObject, "DownloadingContainer", false);
		skinInfo.DownloadingErrorContainer = Child(skinInfo.gameObject, "DownloadingErrorContainer", false);
		skinInfo.LoadContainer = Child(skinInfo.gameObject, "LoadContainer", false);
		skinInfo.EquipContainer = Child(skinInfo.gameObject, "EquipContainer", false);
		skinInfo.NotEnoughStarsContainer = Child(skinInfo.gameObject, "NotEnoughStarsContainer", false);
		// The circle is active itself but shows only when DownloadingContainer, which starts
		// inactive, is switched on.
		skinInfo.LoadingCircle = Child(skinInfo.DownloadingContainer, "LoadingCircle", true).transform;
		skinInfo.HeaderSprites = new UISprite[] { Sprite(skinInfo.gameObject, "HeaderSprite", string.Empty) };
		skinInfo.HeaderLabels = new UILabel[] { Label(skinInfo.gameObject, "HeaderLabel") };
		skinInfo.BodyLabels = new UILabel[] { Label(skinInfo.gameObject, "BodyLabel") };
		skinInfo.PriceLabel = Label(skinInfo.BuyContainer, "PriceLabel");
		shop.SkinInfoGui = skinInfo;

		ConfirmBuyWindow confirm = PopIn<ConfirmBuyWindow>("ConfirmBuyWindow", shop.gameObject);
		// The label goes under the scalable container so that it scales with the window's pop-in
		// tween.
		confirm.WareLabel = Label(confirm.ScaleableContainer.gameObject, "WareLabel");
		shop.ConfirmWindow = confirm;

		return shop;
	}

	private static void BuildGuiManager()
	{
		GuiManager gui = Make<GuiManager>("GuiManager", null);
		gui.ObjectiveContainer = Child(gui.gameObject, "ObjectiveContainer", true);
		gui.HudTextContainer = Child(gui.gameObject, "HudTextContainer", true);
		gui.CurrentScoreLabel = Label(gui.gameObject, "CurrentScoreLabel");
		gui.LevelInfoLabel = Label(gui.gameObject, "LevelInfoLabel");
		gui.InputBlocker = Child(gui.gameObject, "InputBlocker", false);
		gui.EndOfMissionContainer = Child(gui.gameObject, "EndOfMissionContainer", true);

		// Host.Prefab supplies the objects that become GuiManager's ObjectiveObj, DamageTextObj
		// and InZoneObj; their components and child widgets are attached here before they are
		// assigned.
		GameObject objective = Host.Prefab("GuiObjective");
		GuiObjective guiObjective = objective.AddComponent<GuiObjective>();
		guiObjective.ObjectiveLabel = Label(objective, "ObjectiveLabel");
		guiObjective.ObjectiveSprite = Sprite(objective, "ObjectiveSprite", string.Empty);
		gui.ObjectiveObj = objective;

		GameObject damageText = Host.Prefab("DamageTextGui");
		damageText.AddComponent<UIWidget>();
		damageText.AddComponent<UIFollowTarget>();
		DamageTextGui damageTextGui = damageText.AddComponent<DamageTextGui>();
		damageTextGui.scoreLabel = Label(damageText, "ScoreLabel");
		damageTextGui.scoreTypeSprite = Sprite(damageText, "ScoreTypeSprite", string.Empty);
		gui.DamageTextObj = damageText;

		GameObject inZone = Host.Prefab("InZoneGui");
		inZone.AddComponent<UIFollowTarget>();
		inZone.AddComponent<InZoneGui>().Icon = Sprite(inZone, "Icon", string.Empty);
		gui.InZoneObj = inZone;

		SettingsWindowGui settings = Make<SettingsWindowGui>("SettingsWindowGui", gui.gameObject);
		settings.gameObject.SetActive(false);
		settings.ScaleableContainer = Child(settings.gameObject, "ScaleableContainer", true).transform;
		settings.ScaleTween = settings.ScaleableContainer.gameObject.AddComponent<TweenScale>();
		gui.SettingsWindow = settings.gameObject;
		// EventDelegate names its method as a string, so these names must match methods on
		// GuiManager, and the slider's must match one on SettingsWindowGui.
		gui.MusicToggle = new UIToggle[] { Toggle(settings.ScaleableContainer.gameObject, "MusicToggle", gui, "OnCheckingMusic") };
		gui.SoundToggle = new UIToggle[] { Toggle(settings.ScaleableContainer.gameObject, "SoundToggle", gui, "OnCheckingSound") };
		// UISlider is an NGUI UIProgressBar, so Program's drag command on ScopeSpeedSlider sets
		// this value, and a change reaches OnScopeSpeedChanged through onChange.
		gui.ScopeSpeedSlider = Make<UISlider>("ScopeSpeedSlider", settings.ScaleableContainer.gameObject);
		gui.ScopeSpeedSlider.onChange.Add(new EventDelegate(settings, "OnScopeSpeedChanged"));

		// Both end screens start inactive under EndOfMissionContainer, one for each outcome
		// GuiManager is told about by MissionManager.EndLevel.
		VictoryScreenGui victory = Make<VictoryScreenGui>("VictoryScreenGui", gui.EndOfMissionContainer);
		victory.gameObject.SetActive(false);
		victory.ScoreLabel = Label(victory.gameObject, "ScoreLabel");
		victory.StarSprites = Stars(victory.gameObject);
		gui.VictoryScreen = victory;

		LoseScreenGui lose = Make<LoseScreenGui>("LoseScreenGui", gui.EndOfMissionContainer);
		lose.gameObject.SetActive(false);
		lose.LoseHeader = Label(lose.gameObject, "LoseHeader");
		lose.FailColor = Color.red;
		lose.BulletContainer = Child(lose.gameObject, "BulletContainer", true);
		lose.ZombieContainer = Child(lose.gameObject, "ZombieContainer", true);
		lose.BulletsLabel = Label(lose.BulletContainer, "BulletsLabel");
		lose.ZombieLabel = Label(lose.ZombieContainer, "ZombieLabel");
		lose.FailZombie = Make<EndOfMissionZombie>("EndOfMissionZombie", lose.gameObject);
		lose.FailZombie.gameObject.AddComponent<Animator>();
		lose.NextLevelBtn = Child(lose.gameObject, "NextLevelBtn", true);
		lose.NextLevelBtn.AddComponent<UIImageButton>().isEnabled = true;
		gui.LoseScreen = lose;

		gui.StarsAddedGui = PopIn<StarsAddedWindow>("StarsAddedWindow", gui.gameObject).gameObject;

		GameObject bullets = Child(gui.gameObject, "BulletGui", true);
		BulletGui bulletGui = bullets.AddComponent<BulletGui>();
		// There are ten bullet and ten flash sprites, the same count as BuildLevel's
		// BulletRestriction of 10.
		bulletGui.ArrayOfBullets = new UISprite[10];
		bulletGui.ArrayOfFlashBullets = new UISprite[10];

		for(int i = 0; i < 10; i++)
		{
			bulletGui.ArrayOfBullets[i] = Sprite(bullets, "Bullet" + i, string.Empty);
			bulletGui.ArrayOfFlashBullets[i] = Sprite(bullets, "FlashBullet" + i, string.Empty);
			// Program.Show skips disabled widgets, so until flash sprites are enabled, show
			// BulletGui lists Bullet0 to Bullet9, EmptyBullets and BulletLabel, but not the flash
			// sprites or BulletInfinite.
			bulletGui.ArrayOfFlashBullets[i].enabled = false;
		}

		bulletGui.BulletInfinite = Sprite(bullets, "BulletInfinite", "Bullets_Infinite");
		bulletGui.BulletInfinite.enabled = false;
		bulletGui.EmptyBullets = Sprite(bullets, "EmptyBullets", string.Empty);
		bulletGui.BulletLabel = Label(bullets, "BulletLabel");
		gui.BulletInterface = bulletGui;

		GameObject uiCamera = Child(gui.gameObject, "UICamera", true);
		uiCamera.AddComponent<Camera>();
		uiCamera.AddComponent<UICamera>();
		// CameraShake gets one anchor, a UIAnchor added to HudTextContainer.
		uiCamera.AddComponent<CameraShake>().AffectedAnchors = new UIAnchor[] { gui.HudTextContainer.AddComponent<UIAnchor>() };
	}

	/// <summary>
	/// The shop is made after the start screen, so its Escape closes it before the start screen
	/// looks whether it is open.
	/// </summary>
	private static void BuildStartingLevelGui()
	{
		StartingLevelGui start = Make<StartingLevelGui>("StartingLevelGui", null);
		ShopGui shop = BuildShop();
		GameObject info = Child(start.gameObject, "LevelInfoContainer", true);
		start.LevelInfoContainers = new GameObject[] { info };
		start.LevelNoLabel = Label(info, "LevelNoLabel");
		start.ScoreLabel = Label(info, "ScoreLabel");
		start.MapBackground = Make<UITexture>("MapBackground", info);
		start.WeaponTypeSprite = Sprite(info, "WeaponTypeSprite", string.Empty);
		start.MapTypeSprite = Sprite(info, "MapTypeSprite", string.Empty);
		start.StarSprites = Stars(info);
		start.AmmoPlusSign = Sprite(info, "AmmoPlusSign", "Button-Icon_Plus");
		start.ReloadPlusSign = Sprite(info, "ReloadPlusSign", "Button-Icon_Plus");

		start.CountDownTexture = Make<UITexture>("CountDownTexture", start.gameObject);
		start.CountDownTexture.enabled = false;
		start.CountDownAlphaTween = start.CountDownTexture.gameObject.AddComponent<TweenAlpha>();
		start.CountDownAlphaTween.enabled = false;
		start.CountDownScaleTween = start.CountDownTexture.gameObject.AddComponent<TweenScale>();
		start.CountDownScaleTween.enabled = false;
		start.CountDownTextures = new Texture2D[3];

		for(int i = 0; i < 3; i++)
		{
			// Resource names run from CountDown1 to CountDown3, so CountDownTextures[0] holds
			// CountDown1.
			start.CountDownTextures[i] = (Texture2D)Resources.Load("Graphics/CountDown" + (i + 1), typeof(Texture2D));
		}

		start.AmmoContainer = PowerupWindow("BuyPowerupWindow_Ammo", start.gameObject, BuyPowerupWindow.PowerUps.UnlimitedAmmo);
		start.ReloadContainer = PowerupWindow("BuyPowerupWindow_Reload", start.gameObject, BuyPowerupWindow.PowerUps.FastReload);
		// Both powerup windows and the start screen share the one shop built above, so opening it
		// from any of them shows the same ShopGui.
		start.ShopGuiObj = start.AmmoContainer.ShopObj = start.ReloadContainer.ShopObj = shop;
	}

	private static BuyPowerupWindow PowerupWindow(string name, GameObject parent, BuyPowerupWindow.PowerUps powerUp)
	{
		BuyPowerupWindow window = PopIn<BuyPowerupWindow>(name, parent);
		window.PowerUp = powerUp;
		window.DefaultContainer = Child(window.ScaleableContainer.gameObject, "DefaultContainer", true);
		window.OutOfStarsContainer = Child(window.ScaleableContainer.gameObject, "OutOfStarsContainer", false);
		// Index 0 holds the offline container and index 1 the online one; both start active under
		// DefaultContainer.
		window.WatchAdBtnContainers = new GameObject[]
		{
			Child(window.DefaultContainer, "WatchAdOffline", true),
			Child(window.DefaultContainer, "WatchAdOnline", true)
		};
		return window;
	}

	/// <summary>
	/// A zombie with its brain and tasks: it idles, walks to its end point, turns round, walks on
	/// for two seconds, then is teleported back once and loops.
	/// </summary>
	private static void BuildZombie(string name, Vector3 start, Vector3 end, ZombieTypes type)
	{
		GameObject zombie = new GameObject(name);
		zombie.transform.position = start;
		zombie.transform.rotation = Quaternion.Euler(0, 180, 0);

		Character character = zombie.AddComponent<Character>();
		character.ZombieType = type;
		character.HitSound = SoundManager.SoundClip.Groan01;
		character.HitParticle = ParticleManager.Particle.BloodOnHit;
		zombie.AddComponent<CharacterAnimation>();
		AiBrain brain = zombie.AddComponent<AiBrain>();

		GameObject endPoint = new GameObject(name + "EndPoint");
		endPoint.transform.position = end;
		// The start is kept on its own object because the zombie's transform moves, and AiTeleport
		// needs the original position to send it back.
		GameObject startPoint = new GameObject(name + "StartPoint");
		startPoint.transform.position = start;

		AiIdle idle = Make<AiIdle>("AiIdle", zombie);
		idle.Duration = 1.0f;

		AiMoveTo moveTo = Make<AiMoveTo>("AiMoveTo", zombie);
		moveTo.EndPoint = endPoint.transform;
		moveTo.WalkAnimation = WalkStyle.Walk;

		AiRotateToTimed rotate = Make<AiRotateToTimed>("AiRotateToTimed", zombie);
		rotate.RotateGoal = new Vector3(0, 90, 0);

		AiMoveConstant moveConstant = Make<AiMoveConstant>("AiMoveConstant", zombie);
		moveConstant.Duration = 2.0f;
		moveConstant.WalkAnimation = WalkStyle.Shamble;

		AiTeleport teleport = Make<AiTeleport>("AiTeleport", zombie);
		teleport.EndPoint = startPoint.transform;
		teleport.OnlyRunOnce = true;

		// Tasks are listed in the order the summary above gives: 1 second idle, walk to the end
		// point, turn to 90 degrees, 2 seconds shambling, then a teleport that runs once.
		brain.ArrayOfTasks = new AiTask[] { idle, moveTo, rotate, moveConstant, teleport };
	}

	#endregion

	#region Widgets

	private static T Make<T>(string name, GameObject parent) where T : Component
	{
		// Every component made here sits on its own new, active object named name.
		return Child(parent, name, true).AddComponent<T>();
	}

	private static GameObject Child(GameObject parent, string name, bool isActive)
	{
		GameObject child = new GameObject(name);

		// With no parent the object becomes a root object of the scene.
		if(parent != null)
			child.transform.parent = parent.transform;

		// The flag sets only the object's own state; under an inactive parent, such as the shop,
		// it stays inactive in the hierarchy until the parent is shown.
		child.SetActive(isActive);
		return child;
	}

	private static UILabel Label(GameObject parent, string name)
	{
		return Make<UILabel>(name, parent);
	}

	private static UISprite Sprite(GameObject parent, string name, string spriteName)
	{
		UISprite sprite = Make<UISprite>(name, parent);
		sprite.spriteName = spriteName;
		return sprite;
	}

	private static UISprite[] Stars(GameObject parent)
	{
		// The three star sprites are named Star1, Star2 and Star3 and all use the sprite Star.
		return new UISprite[] { Sprite(parent, "Star1", "Star"), Sprite(parent, "Star2", "Star"), Sprite(parent, "Star3", "Star") };
	}

	private static UIToggle Toggle(GameObject parent, string name, MonoBehaviour target, string method)
	{
		UIToggle toggle = Make<UIToggle>(name, parent);
		toggle.onChange.Add(new EventDelegate(target, method));
		return toggle;
	}

	/// <summary>
	/// A window that scales in when shown: inactive, with a scalable container and its tween.
	/// </summary>
	private static T PopIn<T>(string name, GameObject parent) where T : PopInWindow
	{
		T window = Make<T>(name, parent);
		window.gameObject.SetActive(false);
		window.ScaleableContainer = Child(window.gameObject, "ScaleableContainer", true).transform;
		window.ScaleTween = window.ScaleableContainer.gameObject.AddComponent<TweenScale>();
		// Scaling from zero lets the container grow from nothing to the tween's target scale when
		// the window is shown.
		window.ScaleTween.from = Vector3.zero;
		return window;
	}

	#endregion
}
