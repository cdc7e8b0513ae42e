using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A zombie: it loads its skin, runs its AiBrain tasks, dies by a shot or trap, and then despawns
/// after deathDespawnTime.
/// </summary>
public class Character : MonoBehaviour 
{
	#region Fields
	
	public string CharacterName = string.Empty;
	
	public SoundManager.SoundClip HitSound;

	public ParticleManager.Particle HitParticle;
	
	public ZombieTypes ZombieType;

	public CarryTraps TrapToCarry;
	
	private Transform localTransform;
	private CharacterAnimation charAnimation;
	private AiBrain brain;
	private Transform meltingMesh;
	private GameObject graphicalMesh;
	/// <summary>
	/// The skin StartLoadingMesh chose: the current one, or the default when that is not on disk.
	/// </summary>
	private SkinManager.Skins meshSkin;
	private Material originalMaterial;
	
	private bool sizeUpMeltingMesh;
	private bool addRocketForce;
	
	private float timeOfDeath;
	
	private bool isAlive = true;
	/// <summary>
	/// Seconds after timeOfDeath before the object is destroyed.
	/// </summary>
	private float deathDespawnTime = 4.0f;
	
	private InZoneGui inZoneObject;
	
	private List<Rigidbody> listOfRigidBodies = new List<Rigidbody>();
	#endregion
	
	#region C# properties
	
	public bool IsAlive 
	{ 
		get { return isAlive; }
	}
	
	#endregion

	#region Unity methods
	
	private void Awake()
	{
		brain = GetComponent<AiBrain>();
		charAnimation = GetComponent<CharacterAnimation>();
				
		localTransform = transform;
	}
	
	private void OnDestroy()
	{
		brain = null;
		charAnimation = null;
		localTransform = transform;
	}
	
	private void Start()
	{
		ZombieManager.Instance.AddZombie(this);
		
		StartLoadingMesh();
	}
	
	private void Update()
	{	
		DespawnAfterDeath();
		SizeUpMeltingMesh();
		UpdateRocketForce();
	}
	#endregion
	
	#region Hits
	
	public void Hit(Vector3 point, Vector3 hitVector)
	{
		// Stops a second hit from scoring, reporting or counting achievements again.
		if(!isAlive)
			return;
		
		timeOfDeath = Time.time;
		isAlive = false;
		
		brain.StopTasks();
		
		charAnimation.StopAnimate();

		// Turn on ragdoll
		TurnOnRigidBodies();

		// The impulse is aimed half a unit lower so the body tips down as well as back.
		AddForceToJoints(point, hitVector - Vector3.up * 0.5f, 200.0f);
		
		// Send hit message
		MissionManager.Instance.ReportCharacterHit(this);
		
		// Spawn particle
		ParticleManager.Instance.SpawnParticle(HitParticle, point);
		
		// Remove zombie from zombie manager
		ZombieManager.Instance.RemoveZombie(this);
		
		// The in-zone GUI object is destroyed here rather than deactivated.
		if(inZoneObject != null)
			UnityEngine.Object.Destroy(inZoneObject.gameObject);
		
		#region Google Play services
		
		// Achievements
		GooglePlay.ReportAchievement(GooglePlay.Achievements.ZombieKiller);
		
		// Each kill adds progress to all three incremental achievements.
		GooglePlay.IncreaseAchievementProgress(GooglePlay.Achievements.ZombieSlayer);
		GooglePlay.IncreaseAchievementProgress(GooglePlay.Achievements.ZombieAbolisher);
		GooglePlay.IncreaseAchievementProgress(GooglePlay.Achievements.EnemyOfZombiekind);
		#endregion
	}
	
	/// <summary>
	/// An unlisted trap type only removes the zombie from the manager.
	/// </summary>
	public void HitByTrap(Trap.TrapType trapType)
	{
		// As in Hit, a dead zombie caught by a trap does not die, score or report again.
		if(!isAlive)
			return;
		
		// Hit by explosion
		if(trapType == Trap.TrapType.Explosion)
		{
			Explode();
		}
		// Hit by toxic trap?
		else if(trapType == Trap.TrapType.Toxic)
		{
			ToxicHit();
		}
		// Hit by lightning trap
		else if(trapType == Trap.TrapType.Lightning)
		{
			LightningHit();
		}
		// Hit by fireworks
		else if(trapType == Trap.TrapType.Fireworks)
		{
			FireworksHit();
		}
		// Hit by Propane tank
		else if(trapType == Trap.TrapType.Propane)
		{
			PropaneHit();
		}
		
		// Remove zombie from zombie manager
		ZombieManager.Instance.RemoveZombie(this);
		
		// Destroy the in zone object
		if(inZoneObject != null)
			UnityEngine.Object.Destroy(inZoneObject.gameObject);
	}
	#endregion

	#region Public implementation

	public void SpawnDamageText(int comboCount, DamageTextGui.ScoreType scoreType)
	{
		// Offset for the damage text: one unit right in world space and half a unit up the
		// zombie's own up axis.
		Vector3 textOffset = Vector3.right + localTransform.up * 0.5f;

		// Spawn 3D damage info
		// Spawn Hit info
		if(scoreType == DamageTextGui.ScoreType.Hit)
		{
			// A plain hit scores 100; any other type is shown as 500.
			GuiManager.Instance.SpawnDamageText(scoreType, 100, comboCount, localTransform, textOffset);
		}
		// Headshot
		else
		{
			GuiManager.Instance.SpawnDamageText(scoreType, 500, comboCount, localTransform, textOffset);
		}
		
		// Play headshot sound
		if(scoreType == DamageTextGui.ScoreType.Headshot)
			SoundManager.Instance.PlayClip(SoundManager.SoundClip.Headshot, Vector3.zero, false);
	}

	public Vector3 GetPosition()
	{
		return localTransform.position;
	}
	
	#endregion

	#region Camera zone
	
	/// <summary>
	/// Shows or hides the trap zone info above the zombie
	/// </summary>
	public void ToggleTrapZoneInfo(bool isInZone, DamageTextGui.ScoreType trapType)
	{
		if(isInZone)
		{
			// Get gui position
			Vector3 guiPosition = localTransform.up * 1.7f;
			
			// Spawn GUI
			inZoneObject = GuiManager.Instance.SpawnInZoneInfo(trapType, localTransform, guiPosition);
		}
		else if(inZoneObject != null)
		{
			inZoneObject.Deactivate();
			inZoneObject = null;
		}
	}
	#endregion
	
	#region Model management
	
	private void StartLoadingMesh()
	{
		// On a skin switch the old mesh and its rigid bodies are dropped before the new one is
		// added; the mesh is detached at once, so the lookups by path find the new one.
		if(graphicalMesh != null)
		{
			graphicalMesh.transform.parent = null;
			Destroy(graphicalMesh);
			
			listOfRigidBodies.Clear();
		}
		
		// Determine skin
		SkinManager.Skins skin = SkinManager.CurrentSkin;
		// Falls back to the default skin when the chosen one is not on disk.
		if(!SkinLoader.GotSkinOnDisk(skin))
		{
			skin = SkinManager.Skins.Default;
		}
		
		meshSkin = skin;
		
		// Handle in memory
		if(!SkinLoader.GotSkinInMemory(skin))
		{
			// Load skin
			SkinLoader.LoadSkins(skin, OnSkinLoaded);
		}
		else
		{
			OnSkinLoaded((int)Downloader.DownloadMessages.NoIssues);
		}
	}
	
	#endregion
	
	#region Different hits
	
	private void TurnOnRigidBodies()
	{
		// Turn rigid bodies on
		for(int i = 0; i < listOfRigidBodies.Count; i++)
		{
			listOfRigidBodies[i].isKinematic = false;
			listOfRigidBodies[i].useGravity = true;
		}
	}
	
	private void Explode()
	{
		if(!isAlive)
			return;
		
		timeOfDeath = Time.time;
		isAlive = false;
		brain.StopTasks();
		charAnimation.ChangeMainState(CharacterAnimation.MainState.OnFire);
		
		// Spawn particle
		ParticleManager.Instance.SpawnLocalParticle(ParticleManager.Particle.FireOnHit, localTransform, Vector3.up * 1.3f);
		
		// Send hit message
        MissionManager.Instance.ReportCharacterHit(this);
		
		// Handle sound from trap explosion
		SoundManager.Instance.PlayClip(HitSound, Vector3.zero, false);
		// Set the sound, and how long they will last
		SoundManager.Instance.PlayClip(SoundManager.Instance.ZSS.GetOnFireSound(), Vector3.zero, true);
		SoundManager.Instance.PlayClip(SoundManager.Instance.ZSS.FireWave, Vector3.zero, false);
			
		// The fire animation plays for one second before the ragdoll takes over.
		StartCoroutine(TurnOnRagdollAfterSeconds(1.0f));
	}
	
	private void ToxicHit()
	{
		timeOfDeath = Time.time;
		isAlive = false;
		brain.StopTasks();
		charAnimation.ChangeMainState(CharacterAnimation.MainState.Melting);
		
		// Spawn particle
		ParticleManager.Instance.SpawnLocalParticle(ParticleManager.Particle.AcidOnHit, localTransform, Vector3.up * 0.8f);
		
		// Send hit message
        MissionManager.Instance.ReportCharacterHit(this);
		
		// Handle sound from trap toxic
		SoundManager.Instance.PlayClip(HitSound, Vector3.zero, false);
		// Set the sound, and how long they will last
		SoundManager.Instance.PlayClip(SoundManager.Instance.ZSS.GetOnFireSound(), Vector3.zero, true);
		
		// The melting mesh grows from the time of death; the mesh needs a MeltingMesh child or
		// Update throws.
		sizeUpMeltingMesh = true;
	}
	
	private void LightningHit()
	{
		timeOfDeath = Time.time;
		isAlive = false;
		brain.StopTasks();
		charAnimation.ChangeMainState(CharacterAnimation.MainState.ElectricShock);
		
		// Spawn particle
		ParticleManager.Instance.SpawnLocalParticle(ParticleManager.Particle.LightningOnHit, localTransform, Vector3.up * 1.3f);
		
		// Send hit message
        MissionManager.Instance.ReportCharacterHit(this);
		
		// Handle sound from trap explosion
		SoundManager.Instance.PlayClip(HitSound, Vector3.zero, false);
		// Set the sound, and how long they will last
		SoundManager.Instance.PlayClip(SoundManager.Instance.ZSS.GetOnFireSound(), Vector3.zero, true);
		
		StartCoroutine(TurnOnRagdollAfterSeconds(1.0f));
	}

	private void FireworksHit()
	{
		// Adding 5 delays the despawn: death time plus 4 s despawn gives 9 s on screen.
		timeOfDeath = Time.time + 5;
		isAlive = false;
		brain.StopTasks();
		charAnimation.ChangeMainState(CharacterAnimation.MainState.FireworksExplosion);

		// Send hit message
        MissionManager.Instance.ReportCharacterHit(this);
		
		// Handle sound from trap explosion
		SoundManager.Instance.PlayClip(HitSound, Vector3.zero, false);
		// Set the sound, and how long they will last
		SoundManager.Instance.PlayClip(SoundManager.Instance.ZSS.GetOnFireSound(), Vector3.zero, true);
		
		StartCoroutine(TurnOnRagdollAfterSeconds(1.2f));
	}

	private void PropaneHit()
	{
		timeOfDeath = Time.time + 5;
		isAlive = false;
		brain.StopTasks();

		// Send hit message
		MissionManager.Instance.ReportCharacterHit(this);
		
		// Handle sound from trap explosion
		SoundManager.Instance.PlayClip(HitSound, Vector3.zero, false);
		// Set the sound, and how long they will last
		SoundManager.Instance.PlayClip(SoundManager.Instance.ZSS.GetOnFireSound(), Vector3.zero, true);
		SoundManager.Instance.PlayClip(SoundManager.Instance.ZSS.FireWave, Vector3.zero, true);

		// With zero wait the ragdoll comes on at the next coroutine step, so the rocket force acts
		// on free bodies.
		StartCoroutine(TurnOnRagdollAfterSeconds(0.0f));
		// The first rigid body is thrust upward, so the skin must have at least one.
		StartCoroutine(PropaneTimers());

		addRocketForce = true;
	}
	
	private IEnumerator PropaneTimers()
	{
		// Wait until rocket has reached a certain height
		yield return new WaitForSeconds(0.3f);

		// Turn rocket force off
		addRocketForce = false;

		// Wait before exploding
		yield return new WaitForSeconds(3.0f);
		// The explosion follows the first rigid body, which by then has risen and fallen freely.
		ParticleManager.Instance.SpawnLocalParticle(ParticleManager.Particle.PropaneExplosion, listOfRigidBodies[0].transform, Vector3.zero);
	}
	
	private IEnumerator TurnOnRagdollAfterSeconds(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		
		charAnimation.StopAnimate();
		
		TurnOnRigidBodies();
	}
	#endregion
	
	#region Physics
	
	private void SizeUpMeltingMesh()
	{
		if(!sizeUpMeltingMesh)
			return;
	
		// Full size after 1/1.5 ≈ 0.67 s; Lerp clamps at one, so the equality check below is met.
		meltingMesh.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, (Time.time - timeOfDeath) * 1.5f);
		
		if(meltingMesh.localScale == Vector3.one)
		{
			sizeUpMeltingMesh = false;
		}
	}

	private void UpdateRocketForce()
	{
		if(!addRocketForce)
			return;

		// Scaled by deltaTime to keep the push about the same at any frame rate.
		listOfRigidBodies[0].AddForce(Vector3.up * 200000.0f * Time.deltaTime);
	}
	
	private void AddForceToJoints(Vector3 point, Vector3 vector, float force)
	{
		for(int i = 0; i < listOfRigidBodies.Count; i++)
		{
			float distance = Vector3.Distance(listOfRigidBodies[i].transform.position, point);
			// Clamped so bodies a unit or more from the hit point get no force: a body 0.25 units
			// away gets 75% of it.
			distance = Mathf.Min(distance, 1.0f);

			// The upward lift adds up over the loop, so later bodies in the list are pushed more
			// steeply.
			vector += Vector3.up * 0.15f;

			listOfRigidBodies[i].AddForce(force * (1.0f - distance) * (vector), ForceMode.Impulse);
		}
	}
	
	private void AddExplosionForceToJoints(float force, Vector3 explosionPoint)
	{
		for(int i = 0; i < listOfRigidBodies.Count; i++)
		{
			listOfRigidBodies[i].AddExplosionForce(force, explosionPoint, 50.0f);
		}
	}
	
	private void DespawnAfterDeath()
	{
		if(isAlive)
			return;
		
		// Shots die with the current time and despawn after 4 s; Fireworks and Propane set a later
		// time.
		if(Time.time - timeOfDeath < deathDespawnTime)
			return;
		
		Destroy(gameObject);
	}
	#endregion
	
	#region Callbacks
	
	private void OnSkinLoaded(int statusId)
	{
		// Load error
		if(statusId != (int)Downloader.DownloadMessages.NoIssues)
		{
			Debug.LogError("Error! Could not load skin: " + meshSkin + " Type: " + ZombieType);
			
			// Disabling the object keeps StartTasks from running without a mesh.
			gameObject.SetActive(false);
			return;
		}
		
		GameObject skin = SkinLoader.GetSkinFromMemory(meshSkin, ZombieType);
		
		// Error?
		if(skin == null)
		{
			Debug.LogError("Error! Could not load skin: " + meshSkin + " Type: " + ZombieType);
			
			gameObject.SetActive(false);
			return;
		}
		
		// Instantiate the skin object
		skin = (GameObject)Instantiate(skin);
		
		// Attach the model to the parent (This character)
		skin.transform.parent = localTransform;
		
		// Reset the local properties
		skin.transform.localPosition = Vector3.zero;
		skin.transform.localRotation = Quaternion.identity;
		
		// Rename
		skin.name = "Graphics";
		
		// Store the loaded model
		graphicalMesh = skin;
		
		// Add rigid bodies
		listOfRigidBodies.AddRange(skin.GetComponentsInChildren<Rigidbody>());
		
		// Determine melting mesh
		meltingMesh = localTransform.Find("Graphics/MeltingMesh");
		
		#region Trap loading
		// Handle trap zombies
		if(TrapToCarry != CarryTraps.None)
		{
			// Load trap object
			GameObject trap = SkinLoader.LoadTrap(meshSkin, TrapToCarry);
			
			// Did we successfully load the trap
			if(trap == null)
			{
				Debug.LogError("Error! Could not load trap: " + meshSkin + " Type: " + TrapToCarry);
			}
			else
			{
				// Instantiate the trap
				trap = (GameObject)Instantiate(trap);
				
				// Set the parent
				trap.transform.parent = localTransform.Find("Graphics/bipHandler/Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Spine2/Bip01 Neck/Bip01 R Clavicle/Bip01 R UpperArm/Bip01 R Forearm/Bip01 R Hand");
				
				// Reset the local properties
				trap.transform.localPosition = Vector3.zero;
				trap.transform.localRotation = Quaternion.identity;
				
				// Rename the object
				trap.name = TrapToCarry.ToString();
			}
		}
		#endregion
		
		// Tells AiBrain and CharacterAnimation the mesh is ready so the animator can be found and
		// tasks can begin.
		SendMessage("OnMeshIsLoaded", SendMessageOptions.DontRequireReceiver);
	}	
	
	#endregion

	#region Message handling
	
	private void OnSkinSwitched()
	{
		StartLoadingMesh();
	}
	#endregion
}
