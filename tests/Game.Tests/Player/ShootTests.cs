/*
 * Fires the booted player's guns at bodies placed in the scene. ShootTestsMaster records the
 * HitByGun and Miss messages a mob would get, so tests can count what arrives. ShootKit fixes a
 * target spot and aims both hands at it by pointing the mouse and holding its left button. The
 * tests cover plain fire and ammo, empty guns, lock-only bodies, Tab lock-on and its release, the
 * charged hold shot, and the lock-ring and reticle effects.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// what a ShootableObject's master gets from the player's guns: the damage of each hit (as mobs take it) and the misses
public class ShootTestsMaster : MonoBehaviour
{
	/// <summary>
	/// One entry per hit, holding DamageValue as it was at that moment, so tests check both count
	/// and size.
	/// </summary>
	public List<float> damages = new List<float>();
	public int misses;
	/// <summary>
	/// This method is private with no caller here; it is reached by message name, so renaming it
	/// would silently stop hits from being recorded.
	/// </summary>
	void HitByGun(Gun gun) { damages.Add(gun.DamageValue()); }
	void Miss() { misses++; }
}

static class ShootKit
{
	public static readonly Vector3 Spot = new Vector3(3f, 1.2f, 5f);

	public static ShootTestsMaster Master() { return new GameObject("Dummy").AddComponent<ShootTestsMaster>(); }

	// the mouse's left button held over the spot: both hands aim there
	public static void AimWithMouse(Vector3 spot)
	{
		PlayerKit.PointAt(spot);
		InputState.SetMouseButton(0, true);
	}
}

public class GunTests : GameTest
{
	[Fact]
	public void HandsAimedAtABodyFireBothGunsAtItsMasterSpendingABulletAShot()
	{
		shooterRoot player = PlayerKit.Boot();
		ShootTestsMaster master = ShootKit.Master();
		PlayerKit.Body("Target", ShootKit.Spot, master.gameObject);
		ShootKit.AimWithMouse(ShootKit.Spot);
		Engine.Run(1f);
		// Both guns together land 8 to 10 hits a second, each hit 70 to 130 damage. Each hit costs
		// one of the 300 starting bullets.
		Assert.InRange(master.damages.Count, 8, 10);
		Assert.Equal(300 - master.damages.Count, (int)player.bulletsCount);
		Assert.All(master.damages, d => Assert.InRange(d, 70f, 130f));
		InputState.SetMouseButton(0, false);
		// After 2.5 s released, shoot mode ends and no further hits arrive.
		Engine.Run(2.5f);
		Assert.False(player.isShootMode);
		int hits = master.damages.Count;
		Engine.Run(1f);
		Assert.Equal(hits, master.damages.Count);
	}

	[Fact]
	public void AnEmptyGunClicksSlowlyAndPopsUpOutOfAmmo()
	{
		shooterRoot player = PlayerKit.Boot();
		ShootTestsMaster master = ShootKit.Master();
		PlayerKit.Body("Target", ShootKit.Spot, master.gameObject);
		// With no bullets, a second of aiming hits nothing, logs the out-of-ammo pop-up and sets
		// the first out-of-ammo achievement key to 1.
		player.bulletsCount = 0;
		ShootKit.AimWithMouse(ShootKit.Spot);
		Engine.Run(1f);
		Assert.Empty(master.damages);
		Assert.Contains("PopUp: out of ammo !!", Engine.log);
		Assert.Equal(1, PlayerPrefs.GetInt("Achievement." + player.Achievement.OutOfAmmoCode[0]));
	}

	[Fact]
	public void ABodyWithoutMasterTakesTheHitsItselfAndOneShotOnlyWhenLockedWaitsForTheLock()
	{
		shooterRoot player = PlayerKit.Boot();
		// A body with no master receives its hits on its own object, so the receiver is added to
		// the body itself.
		ShootTestsMaster self = PlayerKit.Body("Crate", ShootKit.Spot, null).gameObject.AddComponent<ShootTestsMaster>();
		ShootTestsMaster master = ShootKit.Master();
		ShootableObject armored = PlayerKit.Body("Armored", new Vector3(-2f, ShootKit.Spot.y, 4f), master.gameObject);
		// isShootOnlyLocked makes aim-only fire do nothing. Hits arrive only once Tab has locked
		// the body to the left hand.
		armored.isShootOnlyLocked = true;
		ShootKit.AimWithMouse(armored.transform.position);
		Engine.Run(1f);
		Assert.Empty(master.damages);
		InputState.SetKey(KeyCode.Tab, true);
		Engine.Run(1f);
		Assert.Same(armored, player.apL.lockedTarget);
		Assert.NotEmpty(master.damages);
		InputState.SetKey(KeyCode.Tab, false);
		ShootKit.AimWithMouse(ShootKit.Spot);
		armored.LockOffMe();
		Engine.Run(1f);
		Assert.NotEmpty(self.damages);
	}

	[Fact]
	public void AHoldShotChargesOnTheLockedMobWithoutFiringAndItsFullChargeHitsThreeTimesHarder()
	{
		shooterRoot player = PlayerKit.Boot();
		// Both guns are set to 20 damage with no random part, so the charged hit's size can be
		// read exactly.
		foreach (Gun gun in new[] { player.mySBPC.myGun_L, player.mySBPC.myGun_R }) { gun.damageMin = 20f; gun.damageRandom = 0f; }
		Mob_Alien alien = MobKit.Wake(MobKit.Make<Mob_Alien>(new Vector3(3f, 0f, 5f)));
		// One Tab tap locks the alien. Holding the right button for 1.2 s reaches full charge
		// without touching its 100 hit points.
		InputState.SetKey(KeyCode.Tab, true);
		Engine.Step();
		InputState.SetKey(KeyCode.Tab, false);
		InputState.SetMouseButton(1, true);
		Engine.Run(1.2f);
		Assert.Equal(1f, player.holdShootRate);
		Assert.Equal(100f, (float)alien.hitPoint);
		// Releasing fires the charge. Three times a 20-point hit is 60, and the alien loses 60 to
		// 80; isHoldShootDamage is clear afterwards.
		InputState.SetMouseButton(1, false);
		Engine.Run(0.2f);
		Assert.InRange(100f - alien.hitPoint, 60f, 80f);
		Assert.False(player.isHoldShootDamage);
	}
}

public class ShootableObjectTests : GameTest
{
	[Fact]
	public void TabLocksTheNearestLockableBodyInReachOnEachHandInTurnAndLockOffFreesItsHands()
	{
		shooterRoot player = PlayerKit.Boot();
		GameObject master = new GameObject("Dummy");
		// Far stands 21 m out, beyond reach, and Unlockable has isLockable false. So the Tab taps
		// lock Near on the left hand and Next on the right, and Far never gets a mark.
		ShootableObject far = PlayerKit.Body("Far", new Vector3(0f, 1.2f, 21f), master);
		ShootableObject free = PlayerKit.Body("Unlockable", new Vector3(-3f, 1.2f, 2f), master);
		free.isLockable = false;
		ShootableObject near = PlayerKit.Body("Near", new Vector3(-2f, 1.2f, 5f), master);
		ShootableObject next = PlayerKit.Body("Next", new Vector3(4f, 1.2f, 8f), master);
		for (int i = 0; i < 3; i++)
		{
			InputState.SetKey(KeyCode.Tab, true);
			Engine.Step();
			InputState.SetKey(KeyCode.Tab, false);
			Engine.Step();
		}
		Assert.Same(near, player.apL.lockedTarget);
		Assert.Same(next, player.apR.lockedTarget);
		Assert.Null(far.effect_lockOn);
		Assert.Same(near.transform, near.effect_lockOn.transform.parent);
		GameObject mark = near.effect_lockOn;
		// LockOffMe frees only the left hand and destroys its mark; the right hand keeps Next.
		near.LockOffMe();
		Engine.Step();
		Assert.Null(player.apL.lockedTarget);
		Assert.True(mark == null && near.effect_lockOn == null);
		Assert.Same(next, player.apR.lockedTarget);
		mark = next.effect_lockOn;
		// A hold shot driven by the right mouse button and a joystick axis together must log no
		// exception. It ends with the right hand unlocked and its mark destroyed.
		InputState.SetMouseButton(1, true);
		InputState.SetAxis("Joy1 Axis 4", 1f);
		Engine.Run(0.5f);
		Assert.DoesNotContain(Engine.log, l => l.Contains("Exception"));
		Assert.True(player.apR.lockedTarget == null && mark == null && next.effect_lockOn == null);
	}
}

public class Effect_lockOnTests : GameTest
{
	[Fact]
	public void TheLockRingsPopLargeThenSettleAndTheOuterRingStaysStillDuringAHoldShot()
	{
		PlayerKit.Boot();
		ShootableObject target = PlayerKit.Body("Target", ShootKit.Spot, new GameObject("Dummy"));
		InputState.SetKey(KeyCode.Tab, true);
		Engine.Step();
		Transform inner = target.effect_lockOn.transform.Find("effect_lockOnInner"), outer = target.effect_lockOn.transform.Find("effect_lockOnOuter");
		// On lock the inner ring starts near scale 4 and shrinks within 0.1 s; by 0.5 s both rings
		// settle at 2.4.
		Assert.InRange(inner.localScale.x, 3.7f, 4f);
		Engine.Run(0.1f);
		Assert.InRange(inner.localScale.x, 2f, 3.8f);
		Engine.Run(0.4f);
		Assert.Equal(2.4f, inner.localScale.x, 2);
		Assert.Equal(2.4f, outer.localScale.x, 2);
		target.LockOffMe();
		InputState.SetKey(KeyCode.Tab, false);
		// When the lock is made while the right button is already held, the inner ring still
		// settles at 2.4 but the outer ring stays at scale 1.
		InputState.SetMouseButton(1, true);
		Engine.Step();
		InputState.SetKey(KeyCode.Tab, true);
		Engine.Run(0.5f);
		Assert.Equal(2.4f, target.effect_lockOn.transform.Find("effect_lockOnInner").localScale.x, 2);
		Assert.Equal(1f, target.effect_lockOn.transform.Find("effect_lockOnOuter").localScale.x, 2);
	}
}

public class Effect_snipeTests : GameTest
{
	[Fact]
	public void TheHoldShotReticleShowsWhileHoldingShrinksAsItChargesAndStopsTheLockRingAtFullCharge()
	{
		shooterRoot player = PlayerKit.Boot();
		ShootableObject target = PlayerKit.Body("Target", ShootKit.Spot, new GameObject("Dummy"));
		InputState.SetKey(KeyCode.Tab, true);
		Engine.Run(0.1f);
		MeshRenderer reticle = target.effect_lockOn.GetComponentInChildren<MeshRenderer>();
		simpleRotate ring = target.effect_lockOn.GetComponentInChildren<simpleRotate>();
		Assert.False(reticle.enabled);
		InputState.SetMouseButton(1, true);
		Engine.Run(0.2f);
		Assert.True(reticle.enabled);
		Assert.Equal(100f, ring.rotateSpeedZ);
		// Reticle scale is 2.4 times (2 minus holdShootRate): 4.8 uncharged, 2.4 at full charge,
		// where the ring and the reticle stop rotating.
		Assert.Equal(2.4f * (2f - player.holdShootRate), reticle.transform.localScale.x, 3);
		Assert.True(reticle.transform.localScale.x < 4.8f);
		Engine.Run(1f);
		Assert.Equal(2.4f, reticle.transform.localScale.x, 3);
		Assert.Equal(0f, ring.rotateSpeedZ);
		Assert.Equal(0f, reticle.GetComponent<simpleRotate>().rotateSpeedZ);
		InputState.SetMouseButton(1, false);
		Engine.Step();
		Assert.False(reticle.enabled);
	}
}
