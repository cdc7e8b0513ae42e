using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the list of the level's live zombies; made on first use and left with the scene. A zombie
/// adds itself when it starts and is removed when it is killed.
/// </summary>
public class ZombieManager : MonoBehaviour
{
	private static ZombieManager instance;
	
	#region Fields
	
	private List<Character> liveZombies = new List<Character>();
	#endregion
	
	#region Properties
	
	public static ZombieManager Instance
	{
		get
		{
			if(instance == null)
			{
				GameObject go = new GameObject("ZombieManager");
				instance = go.AddComponent<ZombieManager>();
			}
			
			return instance;
		}
	}
	#endregion
	
	#region Unity methods
	
	private void OnDestroy()
	{
		instance = null;
	}
	#endregion
	
	#region Zombies
	
	/// <summary>
	/// A zombie added twice is listed once.
	/// </summary>
	public void AddZombie(Character zombie)
	{
		if(liveZombies.Contains(zombie))
			return;
		
		liveZombies.Add(zombie);
	}
	
	/// <summary>
	/// Also drops zombies destroyed without being removed.
	/// </summary>
	public void RemoveZombie(Character zombie)
	{
		liveZombies.Remove(zombie);
		liveZombies.RemoveAll(listed => listed == null);
	}
	#endregion
}
