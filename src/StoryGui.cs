using UnityEngine;

/// <summary>
/// The story scene shown between regions; LoadingManager sets where the player came from and
/// where to go before loading it.
/// </summary>
public class StoryGui : MonoBehaviour
{
	#region Fields
	
	/// <summary>
	/// The scene id the player came from.
	/// </summary>
	public static int LastLevel;
	
	/// <summary>
	/// The scene id to load when the player continues.
	/// </summary>
	public static int LevelToLoad;
	#endregion
	
	#region Buttons
	
	public void OnClickingContinue()
	{
		LoadingManager.Instance.LoadLevel(LevelToLoad);
	}
	#endregion
}
