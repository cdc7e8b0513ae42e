/*
 * Global static values: the version string shown on the splash screen, the ad-mode flag the shop
 * reads, and per-weapon reload and penetration settings.
 */
using UnityEngine;

public class Settings : MonoBehaviour
{
	public static readonly string VersionNumber = "0.5.020";
	
	public static readonly bool DevMode;
	
	public static bool AdMode = true;
	
	public static float SniperReloadTime = 1f;
	public static int SniperPenetration = -1;
	
	public static float ShotgunReloadTime = 1.9f;
	public static int ShotgunPenetration = 2;

	public static float AssaultRifleReloadTime = 0.5f;
	public static int AssaultRiflePenetration = 3;
}
