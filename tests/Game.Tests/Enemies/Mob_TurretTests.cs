/*
 * Covers Mob_Turret: it fires at the player, blows up with sparks and an item case, and stands
 * down after the player leaves its range. MakeTurret removes any NavMeshAgent, adds a gun, and
 * adds an inactive effect_sparks child that the death must switch on.
 */
using UnityEngine;
using Xunit;

public class Mob_TurretTests : GameTest
{
	static Mob_Turret MakeTurret(Vector3 position)
	{
		Mob_Turret turret = MobKit.Make<Mob_Turret>(position);
		Object.DestroyImmediate(turret.GetComponent<NavMeshAgent>());
		MobKit.GiveGun(turret);
		MobKit.Node("effect_sparks", turret.transform).SetActive(false);
		return turret;
	}

	[Fact]
	public void TurretTurnsOnThePlayerFiresAndBlowsUpLeavingItsItemCase()
	{
		shooterRoot player = MobKit.Boot(true);
		Mob_Turret turret = MakeTurret(new Vector3(0f, 0f, 6f));
		turret.myItemCode = theOne.GOCode.itemCaseC;
		MobKit.Wake(turret);
		Assert.True(Engine.RunUntil(() => player.hitPoint < player.hitPointMax, 6f));
		Assert.Equal(Mob.MobAIState.a2InStay, turret.currentMobAIState);
		// At 400 per shot the turret must reach its dead action within five shots; the step after
		// each shot lets the hit resolve.
		MobKit.PlayerGun.damageMin = 400f;
		for (int shots = 0; shots < 5 && !turret.isDead; shots++) { MobKit.Shoot(turret); Engine.Step(); }
		Assert.Equal(Mob.SolidAction.dead, turret.currentSolidAction);
		Assert.True(turret.transform.Find("effect_sparks").gameObject.activeSelf);
		Assert.NotNull(GameObject.Find("itemCaseC(Clone)"));
		// A turret is worth 50 experience.
		Assert.Equal(50, (int)player.experiencePoint);
		GameObject go = turret.gameObject;
		// The object is removed within 1.2 s of the death.
		Assert.True(Engine.RunUntil(() => go == null, 1.2f));
		Assert.Empty(MobKit.Faults());
	}

	[Fact]
	public void TurretGivesUpASecondAfterThePlayerLeavesItsRange()
	{
		shooterRoot player = MobKit.Boot(true);
		Mob_Turret turret = MobKit.Wake(MakeTurret(new Vector3(0f, 0f, 6f)));
		Assert.True(Engine.RunUntil(() => turret.currentMobAIState == Mob.MobAIState.a2InStay, 3f));
		// With the player moved to z = -6, 12 m away on the other side, the turret stays engaged
		// for at least half a second. It then reaches a1Stay within 2 s with no target, and a0Stay
		// after that.
		player.SetMyTransform(new Vector3(0f, 0f, -6f), 0f);
		Engine.Run(0.5f);
		Assert.Equal(Mob.MobAIState.a2InStay, turret.currentMobAIState);
		Assert.True(Engine.RunUntil(() => turret.currentMobAIState == Mob.MobAIState.a1Stay, 2f));
		Assert.Null(turret.theTarget);
		Assert.True(Engine.RunUntil(() => turret.currentMobAIState == Mob.MobAIState.a0Stay, 2f));
	}
}
