/*
 * Tests for the big firebat boss. BigFirebat builds it with a flame particle and a trigger-box
 * reach, then wakes it. Frame002 hooks the level-load event before starting that stage. In
 * Frame002 the firebat shows a 4000-point bar, enables the drops, and burns the player. Shots
 * lower its bar without putting it in the hit action, and the bar is destroyed along with it.
 * Elsewhere it has 2000 points and no bar.
 */
using UnityEngine;
using Xunit;

public class Mob_Firebat_DBossTests : GameTest
{
	static Mob_Firebat_DBoss BigFirebat(Vector3 position)
	{
		var m = MobKit.Make<Mob_Firebat_DBoss>(position, typeof(Animator));
		m.m_pFireParticle = MobKit.Node("Flame", m.transform, typeof(ParticleSystem), typeof(JHFireBat_FireCollision)).particleSystem;
		// Kinematic trigger box 2×2×6 centred at local (0,1,3), so it spans local z 0 to 6 ahead
		// of the firebat.
		GameObject reach = MobKit.Node("FlameReach", m.transform, typeof(Rigidbody), typeof(BoxCollider), typeof(JHFireColision));
		reach.rigidbody.isKinematic = true;
		BoxCollider box = reach.GetComponent<BoxCollider>();
		box.isTrigger = true;
		box.center = new Vector3(0f, 1f, 3f);
		box.size = new Vector3(2f, 2f, 6f);
		m.m_pColision = reach.GetComponent<JHFireColision>();
		// Wake comes last so the firebat starts with the flame and reach already assigned.
		return MobKit.Wake(m);
	}

	// Frame002 as its scene holds the boss's fight: the drop colliders (off until the boss is met) and the key event
	static void Frame002()
	{
		// Registered before StartStage so the drops and the GotKey event exist once the stage
		// loads.
		Engine.LevelLoaded += level =>
		{
			foreach (string n in new[] { "Drop1", "Drop2" }) new GameObject(n).AddComponent<BoxCollider>().enabled = false;
			MobKit.Node("GotKey", GameObject.Find("Events").transform, typeof(EAP_MainFrame1));
		};
		Scene.StartStage("Frame002");
	}

	[Fact]
	public void InFrame002ItIsTheBossBarAndDropAndBurnsThePlayerUnflinchingUntilShotDown()
	{
		shooterRoot player = MobKit.Boot();
		Frame002();
		Assert.True(Engine.RunUntil(() => player.isOnStage && !player.isAutoPlaying, 60f));
		Mob_Firebat_DBoss m = BigFirebat(player.transform.position + new Vector3(0f, 0f, 7f));
		Assert.True(Engine.RunUntil(() => m.myHPUILabel != null, 4f));
		Assert.Equal("4000/4000", m.myHPUILabel.text);
		Assert.Equal("Frame002_DropReady", player.externalAutoPlayName);
		Engine.Step();
		Assert.True(GameObject.Find("Drop1").GetComponent<BoxCollider>().enabled);
		Assert.True(Engine.RunUntil(() => player.ImHit > 0, 2f));
		Assert.True(m.m_pFireParticle.isPlaying);

		MobKit.Shoot(m);
		Engine.Step();
		Assert.NotEqual(Mob.SolidAction.hit, m.currentSolidAction);
		// Fill between 0.9 and 0.999 of 4000 means one shot took more than 0 and at most 400
		// points.
		Assert.InRange(m.myHPUIFill.fillAmount, 0.9f, 0.999f);
		Assert.StartsWith("3", m.myHPUILabel.text);
		MobKit.ShootUntilDead(m);
		// Held before death because the label goes with the firebat; the bar is the label's
		// grandparent.
		GameObject bar = m.myHPUILabel.transform.parent.parent.gameObject, go = m.gameObject;
		// Destroyed Unity objects compare equal to null.
		Assert.True(Engine.RunUntil(() => go == null, 0.5f));
		Assert.True(bar == null);
	}

	[Fact]
	public void ElsewhereItIsAPlainBigFirebat()
	{
		shooterRoot player = MobKit.Boot();
		Mob_Firebat_DBoss m = BigFirebat(new Vector3(0f, 0f, 5f));
		Engine.Run(2f);
		Assert.Equal(2000f, (float)m.hitPointMax);
		Assert.Null(m.myHPUILabel);
		m.StartHit(500f, Mob.AttackType.explosion, Vector3.zero);
		// A 500 explosion hit leaves hit points at 2000.
		Assert.Equal(2000f, (float)m.hitPoint);
	}

	// Its dash hurts the player in its way once, however long he stays there.
	[Fact]
	public void ADashHitsThePlayerInItsWayOnce()
	{
		shooterRoot player = MobKit.Boot();
		Mob_Firebat_DBoss m = BigFirebat(new Vector3(0f, 0f, 1f));
		Engine.Step();
		m.StartCoroutine("Dash");
		Assert.True(Engine.RunUntil(() => m.currentSolidAction == Mob.SolidAction.none, 4f));
		Assert.Equal(1, player.ImHit);
	}
}
