/*
 * Scenario tests for the golam. It plods up, smashes the player for 150 and knocks him down,
 * shrugs off a first heavy shot and dies to the second, then shows sparks and vanishes within 1.2
 * s. Only bullets hurt it, yet each blow speeds it up. In a siege, even a golam placed on a route
 * still goes for the player.
 */
using UnityEngine;
using Xunit;

public class Mob_GolamTests : GameTest
{
	static Mob_Golam MakeGolam(Vector3 position)
	{
		Mob_Golam golam = MobKit.Make<Mob_Golam>(position, typeof(Animator));
		// Stays inactive until death; the first test checks that it turns on.
		MobKit.Node("effect_sparks", golam.transform).SetActive(false);
		golam.m_pBoomEffect = Engine.CreatePrefab("effect_golamBoom");
		return golam;
	}

	[Fact]
	public void GolamPlodsUpSmashesThePlayerDownShrugsOffShotsAndBlowsUpWhenKilled()
	{
		shooterRoot player = MobKit.Boot(true);
		Mob_Golam golam = MobKit.Wake(MakeGolam(new Vector3(0f, 0f, 5f)));
		Assert.True(Engine.RunUntil(() => golam.currentMobAIState == Mob.MobAIState.a2InStay, 8f));
		// Puts the player 1 m in front of the golam, within its reach.
		player.SetMyTransform(new Vector3(0f, 0f, golam.transform.position.z - 1f), 0f);
		Assert.True(Engine.RunUntil(() => player.hitPoint < player.hitPointMax, 1f));
		Assert.InRange(player.hitPointMax - player.hitPoint, 150f, 151f);
		Assert.Equal("KnockDown", player.playingActionName);
		Assert.NotNull(GameObject.Find("effect_golamBoom(Clone)"));
		Engine.Run(1.5f);
		// With 600 damage a shot, the first shot must not make it flinch and the second must kill
		// it.
		MobKit.PlayerGun.damageMin = 600f;
		MobKit.Shoot(golam);
		Assert.NotEqual(Mob.SolidAction.hit, golam.currentSolidAction);
		MobKit.Shoot(golam);
		Assert.True(golam.isDead);
		Assert.Equal(50, (int)player.experiencePoint);
		Assert.True(golam.transform.Find("effect_sparks").gameObject.activeSelf);
		GameObject go = golam.gameObject;
		Assert.True(Engine.RunUntil(() => go == null, 1.2f));
		Assert.Empty(MobKit.Faults());
	}

	[Fact]
	public void OnlyBulletsHurtAGolamButEveryBlowSpeedsItUp()
	{
		MobKit.Boot(true);
		Mob_Golam golam = MobKit.Wake(MakeGolam(new Vector3(0f, 0f, 6f)));
		Assert.True(Engine.RunUntil(() => golam.currentMobAIState == Mob.MobAIState.a2OutToIn, 3f));
		Assert.Equal(1.2f, golam.myNavMeshAgent.speed, 3);
		golam.StartHit(300f, Mob.AttackType.explosion, Vector3.zero);
		golam.StartHit(300f, Mob.AttackType.melee, Vector3.zero);
		Assert.Equal(golam.hitPointMax, golam.hitPoint);
		MobKit.PlayerGun.damageMin = 10f;
		for (int i = 0; i < 5; i++) MobKit.Shoot(golam);
		Engine.Run(0.7f);
		// Five 10-damage shots take the speed from 1.2 to 2.04.
		Assert.Equal(1.2f * 1.7f, golam.myNavMeshAgent.speed, 3);
	}

	// in a siege (a mob manager in the level) a golam goes for the player at once, also one the manager put on a route
	[Fact]
	public void InASiegeAGolamOnARouteGoesForThePlayerItHasNotSeen()
	{
		MobKit.Boot(true);
		new GameObject("MobMng").AddComponent<JHMobMng>();
		Mob_Golam golam = MakeGolam(new Vector3(0f, 0f, 20f));
		// Set before Wake so that the golam starts with a route.
		golam.waypointNumber = 0;
		MobKit.Wake(golam);
		Assert.True(Engine.RunUntil(() => golam.currentMobAIState == Mob.MobAIState.a2OutToIn, 5f));
	}
}
