/*
 * Tests the player's actions (grenade throw, tumble, wall stop, sneak, melee, hiding in barrels
 * and picking things up) by holding keys through InputState and stepping Engine. ActionKit.Press
 * holds a key for exactly one engine step. Barrel and StoppedZombie build the scene props, and
 * StoppedZombie depends on the player from PlayerKit.Boot already being in Scene.Player, so every
 * test boots the player first. Several tests wait 4.5 s before pressing E, because the Pickable
 * test shows a pickable accepts E only about four seconds after it appears.
 */
using UnityEngine;
using Xunit;

static class ActionKit
{
	public static void Press(KeyCode key)
	{
		// The key counts as down for one Engine.Step and is released afterwards, so a component
		// that reads a held key sees it for one frame only.
		InputState.SetKey(key, true);
		Engine.Step();
		InputState.SetKey(key, false);
	}

	// a barrel as the levels hold one: rigidbody, collider, audio, its mesh and the Pickable child that lets the player pick it
	public static MvO_Barrel Barrel(Vector3 position, MvO_Barrel.barrelType type = MvO_Barrel.barrelType.nonExplosive)
	{
		var go = new GameObject("Barrel");
		// The barrel is built inactive so that MvO_Barrel starts up with its mesh and Pickable
		// children already attached.
		go.SetActive(false);
		go.transform.position = position;
		go.AddComponent<Rigidbody>();
		go.AddComponent<CapsuleCollider>();
		go.AddComponent<AudioSource>();
		MobKit.Node("mesh", go.transform, typeof(MeshRenderer));
		Pickable pickable = MobKit.Node("Pickable", go.transform, typeof(ParticleSystem), typeof(Pickable)).GetComponent<Pickable>();
		pickable.myMaster = go;
		// With playOnAwake off, the sparkle does not start on activation, so any later isPlaying
		// result comes from the Pickable itself.
		pickable.particleSystem.playOnAwake = false;
		MvO_Barrel barrel = go.AddComponent<MvO_Barrel>();
		barrel.thisBarrelType = type;
		go.SetActive(true);
		return barrel;
	}

	// a slim zombie facing the given way, held where it stands as the stage events hold mobs (mustStopMobs)
	public static Mob_Zombie StoppedZombie(Vector3 position, float yAngle)
	{
		// The flag is set on the shared player before the zombie is made, so the zombie is held
		// from its first frame.
		Scene.Player.mustStopMobs = true;
		Mob_Zombie zombie = MobKit.Make<Mob_Zombie>(position);
		zombie.transform.rotation = Quaternion.Euler(0f, yAngle, 0f);
		zombie.transform.Find("ShootableObject body").GetComponent<CapsuleCollider>().radius = 0.3f;
		MobKit.Wake(zombie);
		Engine.Step();
		// The hit points are set after the first step so each test reads damage as the loss from
		// 1000: a kick leaving 700 took 300, and a back attack leaving 400 took 600.
		zombie.hitPoint = 1000f;
		return zombie;
	}
}

public class shooterRootActionTests : GameTest
{
	[Fact]
	public void GrenadeKeyRingsTheGroundUnderTheMouseHoldsThePlayerAndLettingGoThrowsThere()
	{
		shooterRoot player = PlayerKit.Boot();
		Explosion blast = player.grenade_ob1.GetComponent<Grenade>().effect0.GetComponent<Explosion>();
		player.grenadesCount = 1;
		Vector3 spot = new Vector3(4f, 0f, 6f);
		PlayerKit.PointAt(spot);
		InputState.SetKey(KeyCode.W, true);
		InputState.SetKey(KeyCode.G, true);
		Engine.Run(0.5f);
		// While G is held the ring follows the ground under the mouse. The player stays at z 0
		// even though W is also held.
		Assert.True(player.fragRing.activeSelf);
		Assert.True(Vector3.Distance(spot, player.fragRing.transform.position) < 0.1f);
		Assert.Equal(0f, player.transform.position.z, 2);
		InputState.SetKey(KeyCode.G, false);
		Engine.Step();
		Grenade grenade = Object.FindObjectOfType<Grenade>();
		Assert.Equal(0, (int)player.grenadesCount);
		Assert.False(player.fragRing.activeSelf);
		Engine.Run(1.4f);
		// By 1.4 s after the throw the grenade is within 0.5 m of the marked spot, measured
		// horizontally.
		Assert.True(Vector3.Distance(new Vector3(spot.x, 0f, spot.z), new Vector3(grenade.transform.position.x, 0f, grenade.transform.position.z)) < 0.5f);
		Engine.Run(3f);
		InputState.SetKey(KeyCode.G, true);
		Engine.Run(0.2f);
		// With no grenades left, holding G again does not bring the ring back.
		Assert.False(player.fragRing.activeSelf);
	}

	[Fact]
	public void SpaceTumblesFiveMetresAheadAndTheButtonTakesOneAndAHalfSecondsToCoolDown()
	{
		shooterRoot player = PlayerKit.Boot();
		ActionKit.Press(KeyCode.Space);
		Engine.Run(0.4f);
		Assert.True(player.isTumbleing);
		Engine.Run(0.6f);
		Assert.False(player.isTumbleing);
		// The tumble is still running at 0.4 s, ends by 1 s and leaves the player about 5 m ahead.
		Assert.Equal(5f, player.transform.position.z, 0);
		ActionKit.Press(KeyCode.Space);
		Assert.False(player.isTumbleing);
		Engine.Run(0.5f);
		// A press right after the tumble is ignored, and a press 0.5 s later starts a new one, so
		// the cooldown ends between those two presses.
		ActionKit.Press(KeyCode.Space);
		Assert.True(player.isTumbleing);
	}

	[Fact]
	public void WalkingIntoAWallStopsThePlayerAtItInWallMode()
	{
		shooterRoot player = PlayerKit.Boot();
		ProjectileKit.Wall(new Vector3(2f, 0f, 0f));
		InputState.SetKey(KeyCode.D, true);
		Engine.Run(1f);
		Assert.True(player.isWallMode);
		Assert.Equal(1.2f, player.transform.position.x, 1);
		// Walking toward the wall at x 2 stops the player at about x 1.2, in wall mode and with
		// the wall-mode speed of 1.75.
		Assert.Equal(1.75f, (float)player.moveSpeed, 2);
	}

	[Fact]
	public void SneakingHalvesTheStepsAndTheirNoiseEndsWhenTheGunsAimAndThenCoolsDown()
	{
		shooterRoot player = PlayerKit.Boot();
		ActionKit.Press(KeyCode.C);
		InputState.SetKey(KeyCode.W, true);
		Engine.Run(1f);
		Assert.True(player.isSneakMode);
		// One second of sneaking covers 1.2 to 2 m and makes a noise range of 0.2 to 0.6.
		Assert.InRange(player.transform.position.z, 1.2f, 2f);
		Assert.InRange((float)player.noiseRange, 0.2f, 0.6f);
		ShootKit.AimWithMouse(new Vector3(0f, 1.2f, 8f));
		Engine.Step();
		Assert.False(player.isSneakMode);
		InputState.SetMouseButton(0, false);
		Engine.Run(2.5f);
		ActionKit.Press(KeyCode.C);
		// Re-entering sneak is refused 2.5 s after the aim button is released and accepted 0.6 s
		// later.
		Assert.False(player.isSneakMode);
		Engine.Run(0.6f);
		ActionKit.Press(KeyCode.C);
		Assert.True(player.isSneakMode);
	}

	[Fact]
	public void PressingTowardAMobInReachSwingsAtIt()
	{
		shooterRoot player = PlayerKit.Boot();
		Mob_Zombie zombie = MobKit.Wake(MobKit.Make<Mob_Zombie>(new Vector3(0f, 0f, 1.1f)));
		Engine.Step();
		InputState.SetKey(KeyCode.W, true);
		Engine.Run(0.3f);
		Assert.True(zombie.isDead);
		// A zombie 1.1 m ahead is in swing reach: holding W for 0.3 s kills it outright.
		Assert.Equal(0f, (float)zombie.hitPoint);
	}

	[Fact]
	public void FKicksAMobThatPressingTowardFindsBeyondASwingsReach()
	{
		shooterRoot player = PlayerKit.Boot();
		Mob_Zombie zombie = ActionKit.StoppedZombie(new Vector3(0f, 0f, 1.7f), 180f);
		InputState.SetKey(KeyCode.W, true);
		Engine.Step();
		Engine.Step();
		// At 1.7 m, two steps of W do no damage, so the zombie is beyond swing reach.
		Assert.Equal(1000f, (float)zombie.hitPoint);
		InputState.SetKey(KeyCode.W, false);
		ActionKit.Press(KeyCode.F);
		Engine.Run(0.2f);
		Assert.Equal(700f, (float)zombie.hitPoint);
		// The kick takes 300 hit points and leaves the zombie more than 1.2 m from the player.
		Assert.True(Vector3.Distance(player.transform.position, zombie.transform.position) > 1.2f);
	}

	[Fact]
	public void AFirstSwingOnAHumanoidsBackHitsTwiceAsHardAndEarnsTheBackAttack()
	{
		shooterRoot player = PlayerKit.Boot();
		// A yAngle of 0 has the zombie face the same way as the player behind it, so the swing
		// lands on its back.
		Mob_Zombie zombie = ActionKit.StoppedZombie(new Vector3(0f, 0f, 0.75f), 0f);
		InputState.SetKey(KeyCode.W, true);
		Engine.Run(0.2f);
		Assert.Equal(400f, (float)zombie.hitPoint);
		// The earned achievement is stored in PlayerPrefs as 1 under "Achievement." plus the first
		// back-attack code.
		Assert.Equal(1, PlayerPrefs.GetInt("Achievement." + player.Achievement.BackAttackCode[0]));
	}
}

public class MvO_BarrelTests : GameTest
{
	[Fact]
	public void EHidesThePlayerInABarrelHeCarriesShakingAndNoisilyUntilEAgainLeavesIt()
	{
		shooterRoot player = PlayerKit.Boot();
		MvO_Barrel barrel = ActionKit.Barrel(new Vector3(2f, 1f, 0f));
		Engine.Run(4.5f);
		ActionKit.Press(KeyCode.E);
		Assert.Same(barrel, player.theHidable);
		// Picking the barrel with E hides the player, turns off shooting and makes the barrel
		// kinematic.
		Assert.True(player.isWellHidden && player.isShootDisabledB && barrel.rigidbody.isKinematic);
		InputState.SetKey(KeyCode.D, true);
		Engine.Run(0.5f);
		Assert.Equal(player.transform.position, barrel.transform.position);
		Assert.InRange((float)player.noiseRange, 1.7f, 2f);
		// While the player walks, the barrel moves with him, his noise range is 1.7 to 2, and the
		// mesh tilts away from its resting angles within 0.5 s.
		Assert.True(Engine.RunUntil(() => barrel.transform.Find("mesh").localEulerAngles != new Vector3(270f, 0f, 0f), 0.5f));
		InputState.SetKey(KeyCode.D, false);
		ActionKit.Press(KeyCode.E);
		Vector3 left = barrel.transform.position;
		Engine.Run(0.5f);
		Assert.Null(player.theHidable);
		Assert.Null(barrel.transform.parent);
		Assert.False(player.isWellHidden || barrel.rigidbody.isKinematic);
		// A second E detaches the barrel where it stands: it loses its parent and kinematic state
		// and keeps its x.
		Assert.Equal(left.x, barrel.transform.position.x, 2);
	}

	[Fact]
	public void AnExplosiveBarrelIsNoHidingPlace()
	{
		shooterRoot player = PlayerKit.Boot();
		ActionKit.Barrel(new Vector3(2f, 1f, 0f), MvO_Barrel.barrelType.smallExplosive);
		Engine.Run(4.5f);
		ActionKit.Press(KeyCode.E);
		Assert.Null(player.theHidable);
	}
}

public class MvO_Barrel_HelpSpawnTests : GameTest
{
	[Fact]
	public void ABarrelThatCameAsHelpCannotBePicked()
	{
		shooterRoot player = PlayerKit.Boot();
		MvO_Barrel barrel = ActionKit.Barrel(new Vector3(2f, 1f, 0f));
		barrel.gameObject.AddComponent<MvO_Barrel_HelpSpawn>();
		Engine.Run(4.5f);
		// By 4.5 s the help-spawn component has removed itself and the sparkle is off, and E then
		// hides nothing.
		Assert.Null(barrel.GetComponent<MvO_Barrel_HelpSpawn>());
		Assert.False(barrel.GetComponentInChildren<ParticleSystem>().isPlaying);
		ActionKit.Press(KeyCode.E);
		Assert.Null(player.theHidable);
	}
}

/// <summary>
/// Counts the calls to its private Pick, giving the Pickable test a master to notify.
/// </summary>
public class PickableTestsMaster : MonoBehaviour { public int picks; void Pick() { picks++; } }

public class PickableTests : GameTest
{
	[Fact]
	public void ItSparklesAndLetsEPickOnlyOnceThePlayerIsInRangeAFourSecondsAfterItAppears()
	{
		shooterRoot player = PlayerKit.Boot();
		PickableTestsMaster master = Make<PickableTestsMaster>("Switch", new Vector3(0f, 0f, 2f));
		Pickable pickable = MobKit.Node("Pickable", master.transform, typeof(ParticleSystem), typeof(Pickable)).GetComponent<Pickable>();
		pickable.myMaster = master.gameObject;
		pickable.range = 3f;
		pickable.particleSystem.playOnAwake = false;
		Engine.Run(3.5f);
		ActionKit.Press(KeyCode.E);
		// At 3.5 s the pickable is still too new, so E does nothing.
		Assert.Equal(0, master.picks);
		Engine.Run(0.6f);
		Assert.True(pickable.particleSystem.isPlaying);
		ActionKit.Press(KeyCode.E);
		Assert.Equal(1, master.picks);
		player.SetMyTransform(new Vector3(0f, 0f, -2f), 0f);
		Engine.Run(0.5f);
		// Moving the player to z -2 puts him 4 m from the master, beyond the range of 3. The
		// sparkle stops within 0.5 s and SendPick reports failure.
		Assert.False(pickable.particleSystem.isPlaying);
		Assert.False(pickable.SendPick());
	}
}
