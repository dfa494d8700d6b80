/*
 * Tests the boss zombie in two runs. In the first it enters, knocks the player down and dies, and
 * its death takes a minion with it. In the second a boss able to crawl falls, drops item cases and
 * rises again as a crawler. Both runs build the boss with MakeBoss, wake it with MobKit and
 * advance time with Engine.RunUntil, whose time limits bound each phase. Each run ends by checking
 * that MobKit recorded no faults.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class Mob_Zombie_DBossTests : GameTest
{
	/// <summary>
	/// Builds an unwoken boss with the parts its code looks up: four leg nodes under its model, a
	/// BlobShadow child and five effect prefabs. Callers can still set fields such as m_bCanCraw
	/// before waking it.
	/// </summary>
	static Mob_Zombie_DBoss MakeBoss(Vector3 position)
	{
		Mob_Zombie_DBoss boss = MobKit.Make<Mob_Zombie_DBoss>(position, typeof(Animator));
		boss.legTransforms = Enumerable.Range(0, 4).Select(i => MobKit.Node("Leg" + i, boss.myCharaModelTransform).transform).ToArray();
		MobKit.Node("BlobShadow", boss.transform);
		boss.m_pWarning = Engine.CreatePrefab("effect_warning");
		boss.m_pWarningRing = Engine.CreatePrefab("effect_warningRing");
		// The ring prefab carries Effect_warningRange, so each ring spawned from it has that
		// component.
		boss.m_pWarningRing.AddComponent<Effect_warningRange>();
		boss.m_pJumpDust = Engine.CreatePrefab("effect_jumpDust");
		boss.m_pEffectOnGround = Engine.CreatePrefab("effect_onGround");
		boss.m_pSmell = Engine.CreatePrefab("effect_smell");
		return boss;
	}

	[Fact]
	public void BossZombieShowsItselfThenKnocksThePlayerDownAndItsDeathKillsTheOtherMobs()
	{
		shooterRoot player = MobKit.Boot(true);
		Mob_Zombie_DBoss boss = MobKit.Wake(MakeBoss(new Vector3(0f, 0f, 4f)));
		Mob_Zombie minion = MobKit.Make<Mob_Zombie>(new Vector3(6f, 0f, 6f));
		minion.transform.rotation = Quaternion.identity;
		MobKit.Wake(minion);
		// The entrance first hands the player to auto-play with the mobs held; it has 1.1 s to
		// begin and 6 s to end.
		Assert.True(Engine.RunUntil(() => player.isAutoPlaying, 1.1f));
		Assert.True(player.mustStopMobs);
		Assert.True(Engine.RunUntil(() => !player.isAutoPlaying, 6f));
		Assert.Equal(1f, boss.myHPUIFill.fillAmount);
		Assert.True(Engine.RunUntil(() => player.hitPoint < player.hitPointMax, 4f));
		Assert.Equal("KnockDown", player.playingActionName);
		// its super armour refuses a finishing shot during the swing, which runs on to its end; the next shot kills
		MobKit.PlayerGun.damageMin = 2000f;
		// Waiting for animator code 120 or 121 makes the first shot land inside that action.
		Assert.True(Engine.RunUntil(() => boss.myAnimator.GetInteger("codeNumber") == 120 || boss.myAnimator.GetInteger("codeNumber") == 121, 4f));
		MobKit.Shoot(boss);
		Assert.False(boss.isDead);
		Assert.True(Engine.RunUntil(() => boss.currentSolidAction == Mob.SolidAction.none, 2f));
		MobKit.Shoot(boss);
		// One step lets the death take effect before the boss, its bar and the minion are checked.
		Engine.Step();
		Assert.True(boss.isDead);
		Assert.Equal(0f, boss.myHPUIFill.fillAmount);
		Assert.True(minion.isDead);
		// The kills leave the player at level 2 with 10 experience points, written as 200 + 10 -
		// 200.
		Assert.Equal(2, (int)player.theLevel);
		Assert.Equal(200 + 10 - 200, (int)player.experiencePoint);
		// The GameObject is kept in a local so the wait can see it turn null once the body is
		// removed, within 12 s.
		GameObject go = boss.gameObject;
		Assert.True(Engine.RunUntil(() => go == null, 12f));
		Assert.Empty(MobKit.Faults());
	}

	[Fact]
	public void ABossThatCanCrawlFallsDropsItemCasesAndComesBackCrawlingWithPartOfItsLife()
	{
		shooterRoot player = MobKit.Boot(true);
		Mob_Zombie_DBoss boss = MakeBoss(new Vector3(0f, 0f, 4f));
		boss.m_bCanCraw = true;
		MobKit.Wake(boss);
		// The shots wait until the HP bar exists and no solid action is running.
		Assert.True(Engine.RunUntil(() => boss.myHPUIFill != null && boss.currentSolidAction == Mob.SolidAction.none, 7f));
		MobKit.PlayerGun.damageMin = 1000f;
		MobKit.Shoot(boss);
		MobKit.Shoot(boss);
		Assert.False(boss.isDead);
		Assert.True(boss.isCrawlZombie);
		// Two 1000-point shots do not kill a boss that can crawl: it becomes a crawler with 40% of
		// 1800, which is 720 hit points.
		Assert.Equal(1800f * 0.4f, (float)boss.hitPoint);
		Assert.False(boss.myShootableObject.gameObject.activeSelf);
		Assert.True(Engine.RunUntil(() => GameObject.Find("itemCaseD(Clone)") != null, 3f));
		// Its body comes back within 12 s, and the boss then starts in a2OutToIn with animator
		// code 1103.
		Assert.True(Engine.RunUntil(() => boss.myShootableObject.gameObject.activeSelf, 12f));
		Assert.Equal(Mob.MobAIState.a2OutToIn, boss.currentMobAIState);
		Assert.Equal(1103, boss.myAnimator.GetInteger("codeNumber"));
		Assert.Empty(MobKit.Faults());
	}
}
