/*
 * The pre-mission screen. Start fills in the level number, weapon icon, region background, map
 * sign, best score and stars; levels with no bullet restriction get unlimited ammo for free. The
 * ammo and reload buttons open a BuyPowerupWindow with a callback that activates the power-up and
 * swaps the plus sign for a check mark. The start button hides the info and runs a 3-2-1 countdown
 * coroutine, then sends "OnStartingMission". The static IsActive flag lets GuiManager ignore
 * Escape while this screen is up.
 */
using UnityEngine;
using System.Collections;

public class StartingLevelGui : MonoBehaviour
{
	private enum MenuStates : int { Default, AmmoScreen, ReloadScreen }
	
	public GameObject[] LevelInfoContainers;

	public BuyPowerupWindow AmmoContainer;
	public BuyPowerupWindow ReloadContainer;
	
	public UILabel LevelNoLabel;
	public UILabel ScoreLabel;
	
	public UITexture MapBackground;
	
	public UISprite WeaponTypeSprite;
	public UISprite MapTypeSprite;
	public UISprite[] StarSprites;
	public UISprite AmmoPlusSign;
	public UISprite ReloadPlusSign;
	
	public UITexture CountDownTexture;
	public TweenAlpha CountDownAlphaTween;
	public TweenScale CountDownScaleTween;
	public Texture2D[] CountDownTextures;

	public ShopGui ShopGuiObj;
	
	/// <summary>
	/// A value of 3 means the countdown has not started; DownCounter counts it down to -1.
	/// </summary>
	private int counter = 3;
	
	public static bool IsActive { get; set; }
	
	void OnEnable()
	{
		IsActive = true;
	}
	
	void OnDisable()
	{
		IsActive = false;
	}

	// Use this for initialization
	void Start()
	{
		ShowLevelInfo();
	}

	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape opens settings only when neither the shop nor a power-up window is open;
			// BuyPowerupWindow closes itself on Escape.
			if(! ShopGui.IsActive && ! BuyPowerupWindow.IsActive)
				GuiManager.Instance.OnClickingShowSettings();
		}
	}
	
	public void OnClickingStartBtn()
	{
		SoundManager.Instance.PlayClip(SoundManager.Instance.ZSS.Alarm, Vector3.zero, false);
		Screen.showCursor = false;
		// Cleared here because the object must stay enabled for the countdown coroutine to keep
		// running, so OnDisable does not fire yet.
		IsActive = false;
		StartCoroutine(DownCounter(0.0f));		
	}
	public void OnClickingAmmoBtn()
	{
		// Skips the window when the power-up is already active, for example when ShowLevelInfo
		// granted it for free.
		if(!MissionManager.Instance.IsUnlimitedAmmoActive)
			AmmoContainer.Show(ActivateUnlimitedAmmoCallback);
	}
	
	public void OnClickingReloadBtn()
	{
		if(!MissionManager.Instance.IsZeroReloadTimeActive)
			ReloadContainer.Show(ActivateFastReloadCallback);
	}
	
	public void OnClickingShopBtn()
	{
		ShopGuiObj.Show(ShopGui.GuiStates.Default);
	}
	
	//--------------
	// Custom methods
	//--------------
	
	private void ShowLevelInfo()
	{
		LevelNoLabel.text = "" + (SceneInfo.GetCurrentLevelId() - 2);
		
		SetupWeaponType(MissionManager.Instance.MissionGuntype);
		SetupMapBackground();
		SetupMapForeground();
		SetupScoring();
		
		// A negative restriction means unlimited bullets, so the power-up is activated without a
		// purchase.
		if(MissionManager.Instance.BulletRestriction < 0)
			ActivateUnlimitedAmmoCallback();
	}

	private IEnumerator DownCounter(float waitingTime)
	{
		yield return new WaitForSeconds(waitingTime);
		
		// Only the first pass hides the level info and turns on the countdown visuals.
		if(counter == 3)
		{
			for (int i = 0; i < LevelInfoContainers.Length; i++) 
			{
				LevelInfoContainers[i].SetActive(false);
			}
			
			CountDownTexture.enabled = true;
			CountDownAlphaTween.enabled = true;
			CountDownScaleTween.enabled = true;
		}
		
		counter -= 1;
		
		// Passes with counter 3, 2, 1 and 0 wait 0, 1, 1 and 1 seconds. They show textures 2, 1
		// and 0 with a heartbeat each, then start the mission on the fourth, so CountDownTextures
		// needs at least three entries.
		if(counter == -1)
		{
			MessagePump.Instance.SendMsg("OnStartingMission");
			CountDownTexture.enabled = false;
			SoundManager.Instance.PlayClip(SoundManager.Instance.ZSS.Reload, Vector3.zero, false);
		}
		else
		{
			CountDownTexture.mainTexture = CountDownTextures[counter];
			CountDownAlphaTween.ResetToBeginning();
			CountDownAlphaTween.PlayForward();
			CountDownScaleTween.ResetToBeginning();
			CountDownScaleTween.PlayForward();
			
			SoundManager.Instance.PlayClip(SoundManager.Instance.ZSS.HeartBeat, Vector3.zero, false);
			
			StartCoroutine(DownCounter(1.0f));
		}
	}
	
	private void SetupMapBackground()
	{
		int currentLevel = SceneInfo.GetCurrentLevelId() - 3;
		// Region is (scene - 3) / 10 + 1, padded to two digits: scenes 3 to 12 give "RegionBKG-01"
		// and scene 102 gives "RegionBKG-10".
		int currentRegion = currentLevel / 10 + 1;
		string region;
		
		if(currentRegion < 10)
			region = "RegionBKG-0" + currentRegion.ToString();
		else
			region = "RegionBKG-" + currentRegion.ToString();
	
		MapBackground.mainTexture = ResourceLoader.Instance.GetObject(region, typeof(Texture)) as Texture;
	}
	
	private void SetupMapForeground()
	{
		// The map type's enum value plus one, zero-padded, so value 0 gives "LvSign_01".
		int currentMap = (int) MissionManager.Instance.MissionMapType + 1;
		string map;
		
		if(currentMap < 10)
			map = "LvSign_0" + currentMap.ToString();
		else
			map = "LvSign_" + currentMap.ToString();
		
		MapTypeSprite.spriteName = map;
	}
	
	private void SetupWeaponType(MissionManager.GunType weaponType)
	{
		if(weaponType == MissionManager.GunType.Sniper)
		{
			WeaponTypeSprite.spriteName = "Sniper-small-Active";
		}
		else if(weaponType == MissionManager.GunType.Shotgun)
		{
			WeaponTypeSprite.spriteName = "Shootgun-small-Active";
		}
		else if(weaponType == MissionManager.GunType.Assault)
		{
			WeaponTypeSprite.spriteName = "AK-small-Active";
		}
	}
	
	private void SetupScoring()
	{
		int currentLevel = SceneInfo.GetCurrentLevelId() - 2;
		
		ScoreLabel.text = "" + ProgressManager.GetScoreForLevel(currentLevel);
		ScoreLabel.MakePixelPerfect();
		
		int stars = ProgressManager.GetNoOfStarsForLevel(currentLevel);
		
		// Enables the first `stars` sprites; 2 stars with three sprites shows the first two.
		for (int i = 0; i < StarSprites.Length; i++)
		{
			if(i < stars)
				StarSprites[i].enabled = true;
			else
				StarSprites[i].enabled = false;
		}
	}
	
	/// <summary>
	/// Runs as BuyPowerupWindow's callback after a purchase or ad, or directly from ShowLevelInfo.
	/// </summary>
	private void ActivateUnlimitedAmmoCallback()
	{
		MissionManager.Instance.ActivateUnlimitedAmmo();
		
		AmmoPlusSign.spriteName = "Button-Icon_ScheckMark";
		AmmoPlusSign.MakePixelPerfect();
	}
	
	private void ActivateFastReloadCallback()
	{
		MissionManager.Instance.ActivateInstantReload();
		
		ReloadPlusSign.spriteName = "Button-Icon_ScheckMark";
		ReloadPlusSign.MakePixelPerfect();
	}
}
