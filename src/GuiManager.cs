/*
 * The in-game HUD hub, reached through the static Instance. Start spawns one objective row per
 * mission, syncs the sound and music toggles and the scope slider from saved state, shows a level
 * label in dev mode, and registers with MessagePump. During play it spawns damage texts, reuses
 * in-zone markers from a pool, and opens settings on Escape unless an interstitial or the start
 * screen is showing. At mission end it shows the victory or lose screen and records hasFailed for
 * back navigation. Level numbers are scene ids minus 2.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuiManager : MonoBehaviour
{
	private static GuiManager instance;
	
	public GameObject ObjectiveContainer;
	public GameObject ObjectiveObj;
	public GameObject HudTextContainer;
	public GameObject DamageTextObj;
	public GameObject InZoneObj;
	
	public UILabel CurrentScoreLabel;
	
	public UIToggle[] MusicToggle;
	public UIToggle[] SoundToggle;
	
	public GameObject SettingsWindow;
	public GameObject EndOfMissionContainer;
	public VictoryScreenGui VictoryScreen;
	public LoseScreenGui LoseScreen;

	public GameObject InputBlocker;

	public GameObject StarsAddedGui;
	
	public UISlider ScopeSpeedSlider;
	
	public BulletGui BulletInterface;
	
	public UILabel LevelInfoLabel;
	
	private List<InZoneGui> inZoneObjects = new List<InZoneGui>();
	/// <summary>
	/// Starts as true, so pressing Back before any result is passed on as a failure.
	/// </summary>
	private bool hasFailed = true; //to determine which scene to load to
	
	public static GuiManager Instance
	{
		get { return instance; }
	}
	
	private void Awake()
	{
		instance = this;
	}

	private void OnDestroy()
	{
		instance = null;
	}
	
	private void Start()
	{
		SpawnObjectives();
		InitSoundBtns();
		InitScopeSlider();
		
		if(Settings.DevMode)
		{
			// Shows the scene name and level number, e.g. scene id 5 gives "(3)".
			LevelInfoLabel.text = Application.loadedLevelName + " (" + (SceneInfo.GetCurrentLevelId() - 2) + ")";
		}
		else
			LevelInfoLabel.enabled = false;

		MessagePump.Instance.Register(gameObject);
	}
	
	private void Update()
	{
		UpdateCurrentScore();
		
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(AdManager.Instance.IsShowingInterstitial)
				return;
			
			if(StartingLevelGui.IsActive) 
				return;
			
			OnClickingShowSettings();
		}
	}
	
	public void MissionComplete()
	{
		int levelId = (SceneInfo.GetCurrentLevelId() - 2);
		
		VictoryScreen.Show(levelId);
		
		HideNarrative();
		
		hasFailed = false;
	}
	
	public void MissionFailed()
	{
		int levelId = (SceneInfo.GetCurrentLevelId() - 2);
					
		LoseScreen.Show(levelId);
		
		HideNarrative();
		
		hasFailed = true;
	}
	
	public void SpawnDamageText(DamageTextGui.ScoreType scoreType, int score, int comboCount, Transform damageObj, Vector3 offset)
	{
		// Each damage text is a new child that is destroyed after 5 seconds; unlike the in-zone
		// markers, these are not reused.
		GameObject guiObj = NGUITools.AddChild(HudTextContainer, DamageTextObj);
		
		UIFollowTarget followObj = guiObj.GetComponent<UIFollowTarget>();
		followObj.target = damageObj;
		followObj.uiCamera = UICamera.currentCamera;
		followObj.gameCamera = Camera.main;
		followObj.Offset = offset;
		
		guiObj.GetComponent<DamageTextGui>().Initialize(scoreType, score, comboCount);
		GameObject.Destroy(guiObj, 5.0f);
	}

	public InZoneGui SpawnInZoneInfo(DamageTextGui.ScoreType damageType, Transform zombieTransform, Vector3 offset)
	{
		InZoneGui inZoneGui = null;
		
		// The loop does not break, so the last inactive marker in the list is reused; a new one is
		// created only when every marker is active.
		for (int i = 0; i < inZoneObjects.Count; i++)
		{
			if(!inZoneObjects[i].IsActive)
				inZoneGui = inZoneObjects[i];
		}
		
		if(inZoneGui == null)
		{
			GameObject guiObj = NGUITools.AddChild(HudTextContainer, InZoneObj);
			inZoneGui = guiObj.GetComponent<InZoneGui>();
			inZoneObjects.Add(inZoneGui);
		}

		inZoneGui.Initialize(damageType, zombieTransform, offset);
		
		return inZoneGui;
	}
	
	public void InitBulletInfo(int bullets)
	{
		BulletInterface.InitBulletInfo(bullets);
	}
	
	public void UpdateBulletInfo(int bullets)
	{
		BulletInterface.UpdateBulletInfo(bullets);
	}
	
	public void ToggleInputBlock(bool isActive)
	{
		InputBlocker.SetActive(isActive);
	}
	
	private void InitSoundBtns()
	{
		for(int i = 0; i < SoundToggle.Length; i++)
		{
			// A toggle's value is the inverse of the playing flag, so a checked toggle means
			// muted.
			SoundToggle[i].value = ! SoundManager.IsPlayingSounds;
		}
		
		for(int i = 0; i < MusicToggle.Length; i++)
		{
			MusicToggle[i].value = ! SoundManager.IsPlayingMusic;
		}
	}
	
	private void InitScopeSlider()
	{
		float value = PlayerPrefs.GetFloat("ScopeSpeed", ScopeMovement.DragSpeed);
		// Maps the saved drag speed into the slider's 0..1 range; with a minimum of 1, a maximum
		// of 5 and a saved value of 2, the result is 0.25.
		value = (value - ScopeMovement.DragSpeedMin) / (ScopeMovement.DragSpeedMax - ScopeMovement.DragSpeedMin);
		ScopeSpeedSlider.value = value;
	}
	
	private void SpawnObjectives()
	{
		Mission[] missions = MissionManager.Instance.ArrayOfMission;
		
		for (int i = 0; i < missions.Length; i++)
		{
			GameObject guiObj = NGUITools.AddChild(ObjectiveContainer, ObjectiveObj);
			// Rows stack downward 60 units apart: 0, -60, -120 and so on.
			guiObj.transform.localPosition = Vector3.up * (- 60 * i);
			
			GuiObjective guiObjective = guiObj.GetComponent<GuiObjective>();
			
			missions[i].InitializeGuiObjective(guiObjective);
		}
	}
	
	private void UpdateCurrentScore()
	{
		CurrentScoreLabel.text = Player.Instance.Score.ToString("0");
	}
	
	public void OnPressingRetry()
	{
		// Restores normal time because the settings window may have paused the game at scale 0.
		Time.timeScale = 1.0f;
		AdManager.Instance.LoadLevelThroughAds(SceneInfo.GetCurrentLevelId());
	}
	
	public void OnPressingBack()
	{
		Time.timeScale = 1.0f;
		LoadingManager.Instance.GotoRegionWindowInMainMenu(false, hasFailed);
	}
	
	public void OnPressingNextLevel()
	{
		int levelId = SceneInfo.GetCurrentLevelId();
		
		// When (levelId - 2) is a multiple of 10, i.e. the last level of a region, this goes to
		// region selection. Otherwise it loads the next scene if one exists, and scene 0 if not.
		if((levelId - 2) % 10 == 0)
			OnPressingNextArea();
		else if(levelId + 1 < SceneInfo.SceneCount())
			AdManager.Instance.LoadLevelThroughAds(levelId + 1);
		else
			LoadingManager.Instance.LoadLevel(0, false);
	}
	
	public void OnPressingNextArea()
	{
		int levelId = SceneInfo.GetCurrentLevelId();
		
		// Scene 12 gives (9 / 10) + 1 = 1, which opens the region window. Scene 102 gives 10,
		// which is above 9 and loads scene 1 instead.
		int nextRegionId = (levelId - 3) / 10 + 1;
		
		if(nextRegionId <= 9)
		{
			LoadingManager.Instance.GotoRegionWindowInMainMenu(true, false);
		}
		else
			LoadingManager.Instance.LoadLevel(1, false);
	}
	
	public void HideNarrative()
	{
		NarrativeRadio.Instance.HideNarrative(true);
	}
	
	public void OnCheckingMusic()
	{
		UIToggle toggle = UIToggle.current;
		// The toggle value means muted, so its negation is passed; the value is then copied to
		// every music toggle to keep duplicates in sync.
		SoundManager.Instance.ToggleMusic(! toggle.value, false);
		
		for(int i = 0; i < MusicToggle.Length; i++)
		{
			MusicToggle[i].value = toggle.value;
		}
	}
	
	public void OnCheckingSound()
	{
		UIToggle toggle = UIToggle.current;
		// Same inversion and mirroring as the music toggles, applied to the sound toggles.
		SoundManager.Instance.ToggleSounds(! toggle.value);
		
		for(int i = 0; i < SoundToggle.Length; i++)
		{
			SoundToggle[i].value = toggle.value;
		}
	}
	
	public void OnClickingShowSettings()
	{
		SettingsWindow.SetActive(true);
		// Pauses the game; SettingsWindowGui sets the time scale back to 1 when the window closes.
		Time.timeScale = 0.0f;
	}
	
	private void OnStartingScreenShake()
	{
		UICamera.currentCamera.GetComponent<CameraShake>().Shake(0.05f, 0.01f);
		SoundManager.Instance.PlayClip(SoundManager.SoundClip.SpittingArtillery, Vector3.zero, false);
	}
	
	private void OnStarsAddedWithVideo()
	{
		StarsAddedGui.SetActive(true);
	}
}
