using UnityEngine;

/// <summary>
/// Spawns the hit and trap particles; made on first use and left with the scene. Each particle is
/// the prefab under Particles/ named after it, loaded through ResourceLoader.
/// </summary>
public class ParticleManager : MonoBehaviour
{
	#region Enums
	
	public enum Particle
	{
		BloodOnHit,
		FireOnHit,
		AcidOnHit,
		LightningOnHit,
		PropaneExplosion
	}
	#endregion
	
	private static ParticleManager instance;
	
	#region Fields
	
	/// <summary>
	/// Seconds before a spawned particle is removed; a particle parented to a zombie goes with it
	/// if the zombie despawns first.
	/// </summary>
	private float particleLifetime = 5.0f;
	#endregion
	
	#region Properties
	
	public static ParticleManager Instance
	{
		get
		{
			if(instance == null)
			{
				GameObject go = new GameObject("ParticleManager");
				instance = go.AddComponent<ParticleManager>();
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
	
	#region Spawning
	
	/// <summary>
	/// Spawns the particle in the world at position.
	/// </summary>
	public void SpawnParticle(Particle particle, Vector3 position)
	{
		GameObject prefab = GetPrefab(particle);
		
		if(prefab == null)
			return;
		
		GameObject particleObject = (GameObject)Instantiate(prefab, position, Quaternion.identity);
		
		Destroy(particleObject, particleLifetime);
	}
	
	/// <summary>
	/// Spawns the particle under parent at offset, so it follows the parent.
	/// </summary>
	public void SpawnLocalParticle(Particle particle, Transform parent, Vector3 offset)
	{
		GameObject prefab = GetPrefab(particle);
		
		if(prefab == null)
			return;
		
		GameObject particleObject = (GameObject)Instantiate(prefab);
		
		particleObject.transform.parent = parent;
		particleObject.transform.localPosition = offset;
		particleObject.transform.localRotation = Quaternion.identity;
		
		Destroy(particleObject, particleLifetime);
	}
	
	private GameObject GetPrefab(Particle particle)
	{
		GameObject prefab = ResourceLoader.Instance.GetObject("Particles/" + particle, typeof(GameObject)) as GameObject;
		
		if(prefab == null)
			Debug.LogError("Error! Could not load particle: " + particle);
		
		return prefab;
	}
	#endregion
}
