/*
 * Scenario tests for the giant golem with its boss bar. It lands at ground height scaled to 1.2,
 * strides up, and pounds the player into a knockdown. If it is shot dead as its next swing starts,
 * it stays dead and harms no one further. Its death empties the bar, raises the player to level 2,
 * and removes it after its death effect. Kicks do no harm but anger it into a chase at twice its
 * speed.
 */
using UnityEngine;
using Xunit;

public class Mob_Golam_BigTests : GameTest
{
	static Mob_Golam_Big MakeGiant(shooterRoot player, Vector3 position)
	{
		Mob_Golam_Big giant = MobKit.Make<Mob_Golam_Big>(position, typeof(Animator));
		giant.m_pBoomEffect = Engine.CreatePrefab("effect_giantBoom");
		giant.m_pNotillEffect = Engine.CreatePrefab("effect_quake");
		giant.m_pWarning = Engine.CreatePrefab("effect_warning");
		giant.m_pWarningRing = Engine.CreatePrefab("effect_warningRing");
		giant.m_pWarningRing.AddComponent<Effect_warningRange>();
		MobKit.Wake(giant);
		GameObject bar = player.SetUISet_Boss("Golem");
		// The bar's fill and label are found under Top in the object that SetUISet_Boss returns.
		giant.myHPUIFill = bar.transform.Find("Top/SpriteFill").GetComponent<UISprite>();
		giant.myHPUILabel = bar.transform.Find("Top/Label_hitPoint").GetComponent<UILabel>();
		return giant;
	}

	[Fact]
	public void GiantGolemLandsStridesUpPoundsThePlayerDownAndCrumblesWhenShot()
	{
		shooterRoot player = MobKit.Boot(true);
		MobKit.MinaStage();
		Mob_Golam_Big giant = MakeGiant(player, new Vector3(0f, 0f, 6f));
		Engine.Run(1.6f);
		// At 1.6 s the landing is over and the model sits at height 0.
		Assert.Equal(0f, giant.myCharaModelTransform.position.y);
		Assert.Equal(1.2f, giant.myCharaModelTransform.localScale.x, 3);
		Assert.True(Engine.RunUntil(() => player.hitPoint < player.hitPointMax, 6f));
		Assert.Equal("KnockDown", player.playingActionName);
		Assert.NotNull(GameObject.Find("effect_giantBoom(Clone)"));
		// shot dead as its next swing starts: the swing stops and dead stays dead
		MobKit.PlayerGun.damageMin = 4000f;
		Assert.True(Engine.RunUntil(() => giant.currentSolidAction == Mob.SolidAction.melee, 6f));
		float hitPoint = player.hitPoint;
		// Fires up to 100 shots, one frame apart, until the state reads dead.
		for (int shots = 0; shots < 100 && giant.currentSolidAction != Mob.SolidAction.dead; shots++) { MobKit.Shoot(giant); Engine.Step(); }
		Engine.Run(1.5f);
		Assert.Equal(Mob.SolidAction.dead, giant.currentSolidAction);
		// The interrupted swing must not cost the player any hit points.
		Assert.True(player.hitPoint >= hitPoint);
		Assert.Equal(0f, giant.myHPUIFill.fillAmount);
		Assert.Equal(2, (int)player.theLevel);
		GameObject go = giant.gameObject;
		Assert.True(Engine.RunUntil(() => GameObject.Find("effect_minaDeath0(Clone)") != null, 6f));
		Assert.True(Engine.RunUntil(() => go == null, 8f));
		Assert.Empty(MobKit.Faults());
	}

	[Fact]
	public void KicksDoAGiantGolemNoHarmButEveryBlowAngersItIntoAFasterChase()
	{
		shooterRoot player = MobKit.Boot(true);
		Mob_Golam_Big giant = MakeGiant(player, new Vector3(0f, 0f, 6.5f));
		Assert.True(Engine.RunUntil(() => giant.currentMobAIState == Mob.MobAIState.a2OutToIn, 4f));
		for (int i = 0; i < 5; i++) giant.StartHit(500f, Mob.AttackType.melee, player.transform.position);
		Assert.Equal(giant.hitPointMax, giant.hitPoint);
		// The speed doubles from 1.2 to 2.4, checked to within 0.001.
		Assert.True(Engine.RunUntil(() => Mathf.Abs(giant.myNavMeshAgent.speed - 1.2f * 2f) < 0.001f, 1f));
	}
}
