using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Runs a level's missions: starts them on OnStartingMission, counts kills, watches bullets and
/// escapes, and ends the level once with GuiManager's victory or failure. The static Instance is
/// valid only while this scene object exists.
/// </summary>
public class MissionManager : MonoBehaviour
{
	#region Enums
	
	public enum GunType
	{
		Assault,
		Shotgun,
		Sniper
	}
	
	/// <summary>
	/// One value per map in SceneInfo's scene names, in order of first appearance; the value plus 1
	/// is the number of the level sign sprite ("LvSign_01" for Diner). Night, close-quarters (CQB)
	/// and sniper variants share their map's value, as do the spellings of one map (Electric and
	/// Electricity Station, Fireworks Shop and Store).
	/// </summary>
	public enum MapType
	{
		Diner,
		PropaneRefinery,
		Downtown,
		ElectricStation,
		ToxicWarehouse,
		DynamiteFactory,
		GasStation,
		FireworksShop,
		Junkyard,
		Escape,
		NuclearDump,
		UtilityStore,
		SodaFactory,
		ToxicRoad,
		PowerPlant,
		Highway,
		Warehouse,
		Factory
	}
	#endregion
	
	private static MissionManager instance;
	
	#region Fields
	
	public GunType MissionGuntype;
	public MapType MissionMapType;
	
	public Mission[] ArrayOfMission;
	
	/// <summary>
	/// Shots allowed in the level, -1 for no limit.
	/// </summary>
	public int BulletRestriction = -1;
	
	/// <summary>
	/// Escapes that fail a run-away mission, -1 for no limit.
	/// </summary>
	public int EscapeLimit = -1;
	
	/// <summary>
	/// Zombies that got away so far, counted by whatever detects them.
	/// </summary>
	public int CurrentEscapes;
	
	private bool isMissionStarted;
	private bool isUnlimitedAmmoActive;
	private bool isZeroReloadTimeActive;
	private bool hasEnded;
	
	private int kills;
	private int lastShotsFired;
	
	/// <summary>
	/// Zombies already counted: a dead zombie caught by another trap reports again, but is one kill.
	/// </summary>
	private HashSet<Character> killedCharacters = new HashSet<Character>();
	#endregion
	
	#region Properties
	
	public static MissionManager Instance
	{
		get { return instance; }
	}
	
	public bool IsMissionStarted
	{
		get { return isMissionStarted; }
	}
	
	public bool IsUnlimitedAmmoActive
	{
		get { return isUnlimitedAmmoActive; }
	}
	
	public bool IsZeroReloadTimeActive
	{
		get { return isZeroReloadTimeActive; }
	}
	
	public int Kills
	{
		get { return kills; }
	}
	
	private bool HasBulletLimit
	{
		get { return BulletRestriction > -1 && !isUnlimitedAmmoActive; }
	}
	#endregion
	
	#region Unity methods
	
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
		MessagePump.Instance.Register(gameObject);
	}
	
	private void Update()
	{
		if(!isMissionStarted || hasEnded)
			return;
		
		int shotsFired = Player.Instance.ShotsFired;
		
		if(shotsFired != lastShotsFired)
		{
			lastShotsFired = shotsFired;
			
			if(HasBulletLimit)
				GuiManager.Instance.UpdateBulletInfo(BulletRestriction - shotsFired);
		}
		
		for(int i = 0; i < ArrayOfMission.Length; i++)
		{
			ArrayOfMission[i].ReportEscapes(CurrentEscapes);
		}
		
		// Victory is checked before failure, so a level whose last kill used the last bullet is won.
		if(AreAllMissionsDone())
			EndLevel(true);
		else if(HasFailedMission() || (HasBulletLimit && shotsFired >= BulletRestriction))
			EndLevel(false);
	}
	#endregion
	
	#region Mission
	
	public void ActivateUnlimitedAmmo()
	{
		isUnlimitedAmmoActive = true;
	}
	
	public void ActivateInstantReload()
	{
		isZeroReloadTimeActive = true;
	}
	
	/// <summary>
	/// Counts each zombie's death once and tells every mission; the kill that finishes the last
	/// mission wins the level at once, before the bullet check in the next Update.
	/// </summary>
	public void ReportCharacterHit(Character character)
	{
		if(hasEnded || killedCharacters.Contains(character))
			return;
		
		killedCharacters.Add(character);
		kills++;
		
		for(int i = 0; i < ArrayOfMission.Length; i++)
		{
			ArrayOfMission[i].ReportKill();
		}
		
		if(isMissionStarted && AreAllMissionsDone())
			EndLevel(true);
	}
	
	private bool AreAllMissionsDone()
	{
		for(int i = 0; i < ArrayOfMission.Length; i++)
		{
			if(!ArrayOfMission[i].IsDone)
				return false;
		}
		
		return true;
	}
	
	private bool HasFailedMission()
	{
		for(int i = 0; i < ArrayOfMission.Length; i++)
		{
			if(ArrayOfMission[i].IsFailed)
				return true;
		}
		
		return false;
	}
	
	private void EndLevel(bool isVictory)
	{
		hasEnded = true;
		
		if(isVictory)
			GuiManager.Instance.MissionComplete();
		else
			GuiManager.Instance.MissionFailed();
	}
	#endregion
	
	#region Unity messages
	
	/// <summary>
	/// Sent through MessagePump when the level's countdown ends.
	/// </summary>
	private void OnStartingMission()
	{
		if(isMissionStarted)
			return;
		
		isMissionStarted = true;
		lastShotsFired = Player.Instance.ShotsFired;
		
		// SplashScreenGui sends a player with a LastPlay entry to the main menu.
		PlayerPrefs.SetString("LastPlay", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
		
		int levelId = SceneInfo.GetCurrentLevelId() - 2;
		AnalyticsManager.ReportLevelStarted(levelId, ProgressManager.GetNoOfStarsForLevel(levelId));
		
		if(HasBulletLimit)
			GuiManager.Instance.InitBulletInfo(BulletRestriction);
		else
			GuiManager.Instance.InitBulletInfo(-1);
	}
	#endregion
}
