/*
 * Checks the behaviour that every mob shares, using zombies and aliens built by MobKit and the
 * booted player at or near the origin. The tests cover sight limited by facing and walls, hearing
 * the player's noise, help calls after a shot or a melee hit, knock-back and back-shot damage, and
 * experience and key drops on death. Two further classes check a mob's aim point and the animation
 * event that lands a melee blow. Each test advances game time with Engine.Run or RunUntil, then
 * reads AI states, hit points and spawned objects.
 */
using UnityEngine;
using Xunit;

// Mob: the AI, senses, hits and death shared by every enemy, run through simple enemies (zombie, alien).
public class MobTests : GameTest
{
	[Fact]
	public void AMobSeesOnlyAheadAndPastNoWallButHearsThePlayersNoise()
	{
		shooterRoot player = MobKit.Boot(true);
		Mob_Zombie behind = MobKit.Make<Mob_Zombie>(new Vector3(0f, 0f, 2f));
		// This zombie stands 2 m ahead but faces +z, away from the player at the origin.
		behind.transform.rotation = Quaternion.identity;
		// This one faces the player from x 3, with the wall at x 1.5 between them.
		Mob_Zombie walled = MobKit.Make<Mob_Zombie>(new Vector3(3f, 0f, 0f));
		GameObject wall = new GameObject("Wall");
		wall.layer = Scene.Layer.Wall;
		wall.transform.position = new Vector3(1.5f, 1f, 0f);
		wall.AddComponent<BoxCollider>().size = new Vector3(0.2f, 3f, 3f);
		MobKit.Wake(behind);
		MobKit.Wake(walled);
		Engine.Run(2f);
		Assert.Equal(Mob.MobAIState.a0Stay, behind.currentMobAIState);
		Assert.Equal(Mob.MobAIState.a0Stay, walled.currentMobAIState);
		// A 6 m noise reaches both mobs, at 2 m and 3 m, so both start moving in without having
		// seen the player.
		player.wannaNoiseRange = 6f;
		Engine.Run(1f);
		Assert.Equal(Mob.MobAIState.a2OutToIn, behind.currentMobAIState);
		Assert.Equal(Mob.MobAIState.a2OutToIn, walled.currentMobAIState);
	}

	[Fact]
	public void AShotMobCallsForHelpAndOnlyMobsWithinItsHelpRangeCome()
	{
		// off the origin: a help call to the point (0, 0, 0) is taken for no call at all
		MobKit.Boot(true).SetMyTransform(new Vector3(1f, 0f, 0f), 0f);
		Mob_Alien shot = MobKit.Make<Mob_Alien>(new Vector3(0f, 0f, 5f));
		// Near stands about 2.8 m from the shot alien (√(2²+2²)) and far about 5.8 m (√(5²+3²));
		// all three face away from the player, so only a help call can move them.
		Mob_Zombie near = MobKit.Make<Mob_Zombie>(new Vector3(2f, 0f, 7f)), far = MobKit.Make<Mob_Zombie>(new Vector3(-5f, 0f, 8f));
		shot.transform.rotation = near.transform.rotation = far.transform.rotation = Quaternion.identity;
		MobKit.Wake(shot);
		MobKit.Wake(near);
		MobKit.Wake(far);
		Engine.Run(1f);
		Assert.Equal(Mob.MobAIState.a0Stay, near.currentMobAIState);
		MobKit.PlayerGun.damageMin = 10f;
		MobKit.Shoot(shot);
		Engine.Run(1.5f);
		Assert.Equal(Mob.MobAIState.a2OutToIn, near.currentMobAIState);
		// The help range therefore lies between those two distances.
		Assert.Equal(Mob.MobAIState.a0Stay, far.currentMobAIState);
	}

	[Fact]
	public void AMobStruckInMeleeCallsForHelpAfterItsCallTime()
	{
		MobKit.Boot(true).SetMyTransform(new Vector3(1f, 0f, 0f), 0f);
		Mob_Alien struck = MobKit.Make<Mob_Alien>(new Vector3(0f, 0f, 5f));
		Mob_Zombie near = MobKit.Make<Mob_Zombie>(new Vector3(2f, 0f, 7f));
		struck.transform.rotation = near.transform.rotation = Quaternion.identity;
		MobKit.Wake(struck);
		MobKit.Wake(near);
		Engine.Run(1f);
		struck.StartHit(10f, Mob.AttackType.melee, Vector3.zero);
		Engine.Run(1f);
		Assert.Equal(Mob.MobAIState.a0Stay, near.currentMobAIState);
		Engine.Run(2.5f);
		// The melee hit brings no help within 1 s but does by 3.5 s, so the call comes somewhere
		// in that span.
		Assert.Equal(Mob.MobAIState.a2OutToIn, near.currentMobAIState);
	}

	[Fact]
	public void AShotPushesTheMobBackAndAShotInItsBackHurtsHalfAgainAsMuch()
	{
		MobKit.Boot(true);
		MobKit.PlayerGun.damageMin = 30f;
		// With no random part, every shot does exactly 30.
		MobKit.PlayerGun.damageRandom = 0f;
		Mob_Alien alien = MobKit.Wake(MobKit.Make<Mob_Alien>(new Vector3(0f, 0f, 5f)));
		Engine.Step();
		MobKit.Shoot(alien);
		Assert.Equal(Mob.SolidAction.hit, alien.currentSolidAction);
		Engine.Run(0.3f);
		// 100 − 30 = 70, and the shot pushed the alien 0.08 to 0.2 m away from the player.
		Assert.Equal(70f, (float)alien.hitPoint);
		Assert.InRange(alien.transform.position.z, 5.08f, 5.2f);
		Assert.Equal(Mob.SolidAction.none, alien.currentSolidAction);
		// Facing +z, its back is toward the player at the origin, so the next shot does 1.5 × 30 =
		// 45, leaving 70 − 45 = 25.
		alien.transform.rotation = Quaternion.identity;
		MobKit.Shoot(alien);
		Assert.Equal(25f, (float)alien.hitPoint);
	}

	[Fact]
	public void AKilledMobGivesItsLevelsExperienceAndDropsTheKeyItCarries()
	{
		shooterRoot player = MobKit.Boot(true);
		Mob_Alien alien = MobKit.Make<Mob_Alien>(new Vector3(0f, 0f, 5f));
		alien.SpawnLevel = 10;
		alien.myItemCode = theOne.GOCode.randomKeyA;
		MobKit.Wake(alien);
		Engine.Step();
		// Spawn level 10 raises its maximum to 154 hit points.
		Assert.Equal(154f, (float)alien.hitPointMax);
		// The key sign is a child that shows while the mob carries a key and is hidden once it
		// dies.
		GameObject sign = alien.transform.Find("effect_keySign(Clone)").gameObject;
		Assert.True(sign.activeSelf);
		alien.StartHit(1000f, Mob.AttackType.bullet, Vector3.zero);
		Engine.Step();
		Assert.False(sign.activeSelf);
		Assert.NotNull(GameObject.Find("randomKeyA(Clone)"));
		// The kill gives 95 experience at this spawn level and counts one kill, and the shootable
		// body is turned off.
		Assert.Equal(95, (int)player.experiencePoint);
		Assert.Equal(1, (int)player.kills);
		Assert.False(alien.myShootableObject.gameObject.activeSelf);
		Assert.Empty(MobKit.Faults());
	}
}

// The aim point of a mob: 2 m ahead at rest, on the target in melee; the head looks at it.
public class AimPointOfMobTests : GameTest
{
	[Fact]
	public void TheAimPointRestsAheadOfTheMobThenGoesOntoTheTargetItFights()
	{
		shooterRoot player = MobKit.Boot(true);
		Mob_Alien alien = MobKit.Make<Mob_Alien>(new Vector3(0f, 0f, 6f), typeof(HeadLookController));
		alien.transform.rotation = Quaternion.identity;
		MobKit.Wake(alien);
		Transform aim = alien.transform.Find("AimPointOfMob");
		HeadLookController head = alien.myCharaModelTransform.GetComponent<HeadLookController>();
		Engine.Run(2f);
		// At rest the aim point is 2 m ahead and 1 m up, which from (0, 0, 6) facing +z is (0, 1,
		// 8).
		Assert.True(Vector3.Distance(aim.position, new Vector3(0f, 1f, 8f)) < 0.05f);
		Assert.Equal(aim.position, head.target);
		// With the player 1.4 m ahead, one step after a2InStay the aim point sits 1 m above him.
		player.SetMyTransform(new Vector3(0f, 0f, 7.4f), 0f);
		Assert.True(Engine.RunUntil(() => alien.currentMobAIState == Mob.MobAIState.a2InStay, 3f));
		Engine.Step();
		Assert.Equal(player.transform.position + Vector3.up, aim.position);
		Assert.Equal(aim.position, head.target);
	}
}

// The animation events of a mob's model: the blow of a melee lands on the attack's hit frame.
public class Mob_ActionEventTests : GameTest
{
	[Fact]
	public void TheHitFrameLandsTheBlowAtOnceInsteadOfAtTheMobsFallbackTime()
	{
		shooterRoot player = MobKit.Boot(true);
		Mob_GangFat fat = MobKit.Make<Mob_GangFat>(new Vector3(0f, 0f, 0.9f), typeof(Animator), typeof(Mob_ActionEvent));
		fat.myCharaModelTransform.GetComponent<Mob_ActionEvent>().myMob = fat;
		fat.isInitiallyHostile = true;
		MobKit.Wake(fat);
		Assert.True(Engine.RunUntil(() => fat.currentSolidAction == Mob.SolidAction.melee, 2f));
		// Once the melee starts, a further second passes without the player losing any hit points.
		Engine.Run(1f);
		Assert.Equal(player.hitPointMax, player.hitPoint);
		// Sending Melee to the model, as the animation's hit frame does, hurts the player on the
		// next step.
		fat.myCharaModelTransform.SendMessage("Melee");
		Engine.Step();
		Assert.True(player.hitPoint < player.hitPointMax);
	}
}
