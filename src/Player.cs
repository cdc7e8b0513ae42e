using UnityEngine;

/// <summary>
/// The player's score and shot count in a level; the static Instance is valid only while this
/// scene object exists. The shooting code writes both.
/// </summary>
public class Player : MonoBehaviour
{
	private static Player instance;
	
	#region Fields
	
	public float Score;
	
	/// <summary>
	/// Every shot, hit or miss, since the level was loaded.
	/// </summary>
	public int ShotsFired;
	#endregion
	
	#region Properties
	
	public static Player Instance
	{
		get { return instance; }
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
	#endregion
}
