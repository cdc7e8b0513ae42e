/*
 * Plays DC01_Diner and checks zombies through their transforms, animators, spawned clones and
 * sounds. StartMission clicks the start button and runs 3.2 seconds before returning Zombie1.
 * Zombies follow AiBrain task arrays, including zombies built during the mission. Hits and traps
 * come in through Program.Run or Character calls and are checked against the objective label,
 * achievements, particles and despawn times, and skins are swapped through MessagePump's
 * OnSkinSwitched.
 */
using System.IO;
using UnityEngine;
using Xunit;
using State = CharacterAnimation.MainState;

public class ZombieTests : GameTest
{
	/// <summary>
	/// Bone path from the graphics root to the right hand, where a carried trap is expected as a
	/// child.
	/// </summary>
	private const string Hand = "bipHandler/Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Spine2/Bip01 Neck/Bip01 R Clavicle/Bip01 R UpperArm/Bip01 R Forearm/Bip01 R Hand";

	private static Transform StartMission()
	{
		Start("DC01_Diner");
		Host.Find("StartingLevelGui").SendMessage("OnClickingStartBtn");
		Host.Run(3.2f);
		return Host.Find("Zombie1").transform;
	}

	[Fact]
	public void ZombiesWalkAfterTheCountdown()
	{
		Start("DC01_Diner");
		Transform zombie = Host.Find("Zombie1").transform;
		// Before the start button is clicked, the zombie stays at its spawn point.
		Host.Run(2.0f);
		Assert.True(zombie.position == new Vector3(-3, 0, 20));

		Host.Find("StartingLevelGui").SendMessage("OnClickingStartBtn");
		// 4.7 seconds after the start, Zombie1 has moved from z 20 to between 19.0 and 19.8,
		// Zombie2 is between 23.0 and 23.8, and a groan plays at the spawn point.
		Host.Run(4.7f);
		Assert.InRange(zombie.position.z, 19.0f, 19.8f);
		Assert.InRange(Host.Find("Zombie2").transform.position.z, 23.0f, 23.8f);
		Assert.Contains(Object.FindObjectsOfType<AudioSource>(), s => s.clip.name.StartsWith("Groan") && s.transform.position == new Vector3(-3, 0, 20));
	}

	[Fact]
	public void TasksRunInOrderAndLoopWithTheRunOnceTeleportOnlyOnce()
	{
		Transform zombie = StartMission();
		Host.Run(9.0f);
		// Precision 1 compares to one decimal place; at this point the zombie is near z 12.1 and
		// turning, with a yaw between 91 and 179.
		Assert.Equal(12.1f, zombie.position.z, 1);
		Assert.InRange(zombie.eulerAngles.y, 91.0f, 179.0f);

		// After 2.5 more seconds it faces 180 near z 10, and half a second later it is back at the
		// spawn point.
		Host.Run(2.5f);
		Assert.InRange(zombie.position.z, 10.0f, 10.5f);
		Assert.Equal(180.0f, zombie.eulerAngles.y, 1);

		Host.Run(0.5f);
		Assert.True(zombie.position == new Vector3(-3, 0, 20));

		// 12.8 seconds into the next pass it is near z 10 to 12 again, but now facing 0.
		Host.Run(12.8f);
		Assert.InRange(zombie.position.z, 10.0f, 12.0f);
		Assert.Equal(0.0f, zombie.eulerAngles.y, 1);
	}

	[Fact]
	public void ZombieMadeMidMissionStartsOnItsMeshAndEachTaskHandsOn()
	{
		StartMission();
		// A zombie built during the mission: its tasks run in array order, moving to
		// Zombie1EndPoint with dust, rotating to yaw 90, then idling. Character is added last,
		// after the brain and the tasks are set up.
		GameObject zombie = new GameObject("Zombie3");
		zombie.transform.position = new Vector3(-3, 0, 15);
		zombie.AddComponent<CharacterAnimation>();
		AiBrain brain = zombie.AddComponent<AiBrain>();
		AiMoveToWithParticleEnd move = zombie.AddComponent<AiMoveToWithParticleEnd>();
		move.EndPoint = Host.Find("Zombie1EndPoint").transform;
		move.ParticleObject = Host.Prefab("Dust");
		AiRotateTo rotate = zombie.AddComponent<AiRotateTo>();
		rotate.RotateGoal = new Vector3(0, 90, 0);
		AiIdle idle = zombie.AddComponent<AiIdle>();
		idle.Duration = -1;
		brain.ArrayOfTasks = new AiTask[] { move, rotate, idle };
		zombie.AddComponent<Character>();

		Host.Run(3.5f);
		// On arrival the dust clone sits 0.15 above the zombie, which has stopped within 0.1 of
		// (-3, 0, 12).
		Assert.True(Host.Find("Dust(Clone)").transform.position == zombie.transform.position + Vector3.up * 0.15f);
		Assert.True(Vector3.Distance(zombie.transform.position, new Vector3(-3, 0, 12)) < 0.1f);

		Host.Run(2.0f);
		Assert.Equal(90.0f, zombie.transform.eulerAngles.y, 1);
		// The Animator is found among the children, which shows a mesh was made for this zombie,
		// and it must report Idle.
		Assert.Equal((int)State.Idle, zombie.GetComponentInChildren<Animator>().GetInteger("MainState"));
	}

	[Fact]
	public void RotationsEndAtAnEquivalentGoalAndTheTimedOneAfterItsTimerEachRun()
	{
		StartMission();
		GameObject zombie = new GameObject("Zombie3");
		zombie.AddComponent<CharacterAnimation>();
		AiBrain brain = zombie.AddComponent<AiBrain>();
		AiRotateTo rotate = zombie.AddComponent<AiRotateTo>();
		// Goals of -90 and -180 are read back as yaws between 0 and 360, and the ranges below
		// check where the turns end; timed ends after its 5-second timer, and slow turns at Speed
		// 10.
		rotate.RotateGoal = new Vector3(0, -90, 0);
		AiRotateToTimed timed = zombie.AddComponent<AiRotateToTimed>();
		timed.RotateGoal = new Vector3(0, -180, 0);
		timed.timer = 5.0f;
		AiRotateToTimed slow = zombie.AddComponent<AiRotateToTimed>();
		slow.RotateGoal = new Vector3(0, -150, 0);
		slow.Speed = 10.0f;
		brain.ArrayOfTasks = new AiTask[] { rotate, timed, slow };
		zombie.AddComponent<Character>();

		Host.Run(2.3f);
		Assert.InRange(zombie.transform.eulerAngles.y, 183.0f, 188.0f);
		Host.Run(3.7f);
		Assert.InRange(zombie.transform.eulerAngles.y, 245.0f, 262.0f);
	}

	[Fact]
	public void ZombiesWearTheCurrentSkinOrTheDefaultAndReloadOnASwitch()
	{
		SkinManager.UnlockSkin(SkinManager.Skins.SuperHero);
		SkinManager.SwitchSkin(SkinManager.Skins.SuperHero);
		Host.Start("DC01_Diner");
		// TrapToCarry is set before the first frame, so the carried Propane is already at the
		// hand.
		Find<Character>("Zombie1").TrapToCarry = CarryTraps.Propane;
		Host.Frame();
		Transform zombie = Host.Find("Zombie1").transform;
		Assert.True(zombie.gameObject.activeSelf);
		// With no SuperHero pack on disk yet, the zombie is active and wears the default
		// MeltingMesh graphics.
		Assert.NotNull(zombie.Find("Graphics/MeltingMesh"));
		Assert.NotNull(zombie.Find("Graphics/" + Hand + "/Propane"));

		Directory.CreateDirectory(Application.persistentDataPath);
		// The pack now holds the skin's prefabs, with Hand in the Male prefab, plus a Propane trap
		// prefab.
		File.WriteAllText(Path.Combine(Application.persistentDataPath, "SkinPack_SuperHero.unity"), "prefab Male\n: Animator\nCape\n" + Hand + "\nprefab Female\n: Animator\nprefab Propane\n: Trap\n");
		MessagePump.Instance.SendMsg("OnSkinSwitched");
		Host.Run(0.2f);
		// A single Animator after the switch means the old graphics were replaced rather than
		// added to, and the Propane was moved onto the new hand.
		Assert.Single(zombie.GetComponentsInChildren<Animator>());
		Assert.NotNull(zombie.Find("Graphics/Cape"));
		Assert.NotNull(zombie.Find("Graphics/" + Hand + "/Propane"));

		// Back on Default, the MeltingMesh returns after one frame, still with one Animator and
		// the Propane.
		SkinManager.SwitchSkin(SkinManager.Skins.Default);
		MessagePump.Instance.SendMsg("OnSkinSwitched");
		Host.Frame();
		Assert.Single(zombie.GetComponentsInChildren<Animator>());
		Assert.NotNull(zombie.Find("Graphics/MeltingMesh"));
		Assert.NotNull(zombie.Find("Graphics/" + Hand + "/Propane"));
	}

	[Fact]
	public void ShotZombieDiesAndDespawnsFourSecondsLater()
	{
		Transform zombie = StartMission();
		// One hit kills: the objective reads 1/2, "+100" appears, blood spawns, ZombieKiller is
		// reported and EnemyOfZombiekind is at 1; the Animator is off and every Rigidbody is
		// non-kinematic.
		Program.Run(new[] { "hit", "Zombie1" });
		Assert.Equal("Kill zombies 1/2", Find<UILabel>("ObjectiveLabel").text);
		GameObject damageText = Host.Find("DamageTextGui(Clone)");
		Assert.Equal("+100", damageText.GetComponentInChildren<UILabel>().text);
		Assert.NotNull(Host.Find("BloodOnHit(Clone)"));
		Assert.Equal(new[] { GooglePlay.Achievements.ZombieKiller }, GooglePlay.ReportedAchievements);
		Assert.Equal(1, GooglePlay.AchievementProgress[GooglePlay.Achievements.EnemyOfZombiekind]);
		Assert.False(zombie.GetComponentInChildren<Animator>().enabled);
		Assert.All(zombie.GetComponentsInChildren<Rigidbody>(), body => Assert.False(body.isKinematic));

		// The root stays at the spawn point 3.8 seconds after the hit; by 4.0 seconds the zombie
		// is gone and the damage text has faded to alpha 0.
		Host.Run(3.8f);
		Assert.True(zombie.position == new Vector3(-3, 0, 20));
		Host.Run(0.2f);
		Assert.Null(Host.Find("Zombie1"));
		Assert.Equal(0.0f, damageText.GetComponent<UIWidget>().alpha);
	}

	[Fact]
	public void ASecondHitCountsNothingAndTheTrapZoneMarkerGoesWithTheZombie()
	{
		Transform zombie = StartMission();
		Character character = zombie.GetComponent<Character>();
		// The ToxicTrap marker uses the sprite IconHit_Trap03 and sits 1.7 above the zombie;
		// turning it off hides it.
		character.ToggleTrapZoneInfo(true, DamageTextGui.ScoreType.ToxicTrap);
		Host.Frame();
		GameObject marker = Host.Find("InZoneGui(Clone)");
		Assert.True(marker.activeSelf);
		Assert.Equal("IconHit_Trap03", marker.GetComponentInChildren<UISprite>().spriteName);
		Assert.True(marker.transform.position == zombie.position + Vector3.up * 1.7f);
		character.ToggleTrapZoneInfo(false, DamageTextGui.ScoreType.ToxicTrap);
		Assert.False(marker.activeSelf);

		character.ToggleTrapZoneInfo(true, DamageTextGui.ScoreType.FireTrap);
		// The second hit and the toxic trap on a dead zombie count nothing: no acid particle,
		// still one reported achievement, and ZombieSlayer at 1.
		character.Hit(zombie.position, Vector3.forward);
		character.Hit(zombie.position, Vector3.forward);
		character.HitByTrap(Trap.TrapType.Toxic);
		Host.Frame();
		Assert.Null(Host.Find("AcidOnHit(Clone)"));
		Assert.Single(GooglePlay.ReportedAchievements);
		Assert.Equal(1, GooglePlay.AchievementProgress[GooglePlay.Achievements.ZombieSlayer]);
		// Unity's == reports a destroyed object as null while the reference itself stays set, so
		// Assert.Null would not detect that the marker was destroyed.
		Assert.True(marker == null);
	}

	/// <summary>
	/// Worked times: with a despawn time of 4, the checks fall at 1.3 seconds, at 3.8 seconds
	/// (zombie still present) and at 4.1 seconds (gone); with 9, they fall at 1.3, 8.8 and 9.1
	/// seconds. Each particle clone must be parented to the zombie.
	/// </summary>
	[Theory]
	[InlineData(Trap.TrapType.Explosion, State.OnFire, "FireOnHit", 4)]
	[InlineData(Trap.TrapType.Toxic, State.Melting, "AcidOnHit", 4)]
	[InlineData(Trap.TrapType.Lightning, State.ElectricShock, "LightningOnHit", 4)]
	[InlineData(Trap.TrapType.Fireworks, State.FireworksExplosion, null, 9)]
	[InlineData(Trap.TrapType.Propane, State.Idle, null, 9)]
	public void TrapKillsWithItsAnimationParticleSoundsAndDespawnTime(Trap.TrapType trap, State state, string particle, float despawnTime)
	{
		Transform zombie = StartMission();
		Program.Run(new[] { "trap", "Zombie1", trap.ToString() });
		Assert.Equal((int)state, zombie.GetComponentInChildren<Animator>().GetInteger("MainState"));
		if(particle != null)
			Assert.Equal(zombie, Host.Find(particle + "(Clone)").transform.parent);
		Assert.NotNull(Host.Find("Sound Groan01"));
		// Every trap plays a looping OnFire sound, while FireWave plays only for Explosion and
		// Propane.
		Assert.Contains(Object.FindObjectsOfType<AudioSource>(), s => s.clip.name.StartsWith("OnFire") && s.loop);
		Assert.Equal(trap == Trap.TrapType.Explosion || trap == Trap.TrapType.Propane, Host.Find("Sound FireWave") != null);
		Assert.Equal("Kill zombies 1/2", Find<UILabel>("ObjectiveLabel").text);

		Host.Run(1.3f);
		// Only the toxic trap leaves the body kinematic 1.3 seconds in.
		Assert.Equal(trap == Trap.TrapType.Toxic, zombie.GetComponentInChildren<Rigidbody>().isKinematic);
		Host.Run(despawnTime - 1.5f);
		Assert.NotNull(Host.Find("Zombie1"));
		Host.Run(0.3f);
		Assert.Null(Host.Find("Zombie1"));
	}

	[Fact]
	public void ToxicTrapMeltsAndPropaneRocketsThenExplodes()
	{
		Transform zombie = StartMission();
		Transform propaneZombie = Host.Find("Zombie2").transform;
		Program.Run(new[] { "trap", "Zombie1", "Toxic" });
		Program.Run(new[] { "trap", "Zombie2", "Propane" });
		Transform meltingMesh = zombie.Find("Graphics/MeltingMesh");
		// The melting mesh starts small and reaches full scale within 0.7 seconds.
		Assert.InRange(meltingMesh.localScale.x, 0.01f, 0.2f);
		Rigidbody rocket = propaneZombie.GetComponentInChildren<Rigidbody>();
		Assert.True(rocket.velocity.y > 0);

		Host.Run(0.7f);
		Assert.True(meltingMesh.localScale == Vector3.one);
		float velocity = rocket.velocity.y;
		Host.Run(2.7f);
		// The upward velocity is unchanged 2.7 seconds later, and the PropaneExplosion clone is
		// parented to the rocket.
		Assert.Equal(velocity, rocket.velocity.y);
		Assert.Equal(rocket.transform, Host.Find("PropaneExplosion(Clone)").transform.parent);
	}
}
