/*
 * Tests the devourer boss, which Agari builds from MobKit parts plus its head, tentacle line,
 * burning effect, trail, effect prefabs and a tentacle prefab, then wakes. The tests check its
 * health bar, its tentacle attack on the player, its item drop on death, its extra damage from
 * blasts and burning, and that a kill during its approach to eat another mob holds. Count tallies
 * scene objects by name to count dropped item cases.
 */
using UnityEngine;
using Xunit;

public class Mob_Agari_DBossTests : GameTest
{
	// the devourer as its prefab holds it: head, the line it draws to its tentacle, its burning flames, the trail it
	// leaves, and the tentacle prefab (PrefabSettings on the root, JHAgariCollisionBehaviour on its "Ball" with the tip)
	static Mob_Agari_DBoss Agari(Vector3 position)
	{
		Mob_Agari_DBoss m = MobKit.Make<Mob_Agari_DBoss>(position, typeof(Animator));
		m.m_pHead = MobKit.Node("Head", m.myCharaModelTransform);
		m.m_pLine = MobKit.Node("TentacleLine", m.transform, typeof(LineRenderer), typeof(ParticleSystem)).GetComponent<LineRenderer>();
		// The line starts hidden, and the tests expect it shown only while a tentacle is out.
		m.m_pLine.enabled = false;
		m.EffectBurning = MobKit.Node("Burning", m.transform, typeof(ParticleSystem)).particleSystem;
		// Burning starts stopped, so a later isPlaying shows that something set it alight.
		m.EffectBurning.playOnAwake = false;
		m.walkTrail = Engine.CreatePrefab("AgariTrail");
		m.m_pEatEffect = Engine.CreatePrefab("AgariEat");
		m.m_pBigEffect = Engine.CreatePrefab("AgariGrow");
		GameObject tentacle = Engine.CreatePrefab("AgariTentacle");
		PrefabSettings settings = tentacle.AddComponent<PrefabSettings>();
		settings.MoveSpeed = 12f;
		settings.ColliderRadius = 0.5f;
		GameObject ball = MobKit.Node("Ball", tentacle.transform, typeof(Rigidbody), typeof(SphereCollider));
		ball.rigidbody.isKinematic = true;
		ball.GetComponent<SphereCollider>().isTrigger = true;
		// The tentacle's Ball is a kinematic trigger carrying the collision behaviour, with Edge
		// as its tip child.
		ball.AddComponent<JHAgariCollisionBehaviour>().Edge = MobKit.Node("Edge", ball.transform).transform;
		m.m_pShop = tentacle;
		return MobKit.Wake(m);
	}

	static int Count(string name)
	{
		int n = 0;
		// Unity names clones after their prefab plus "(Clone)", so counting by name counts the
		// drops still in the scene.
		foreach (Transform t in Object.FindObjectsOfType<Transform>()) if (t.name == name) n++;
		return n;
	}

	[Fact]
	public void MetItShowsItsBarLashesItsTentacleShovesThePlayerAndKilledDropsItsItems()
	{
		shooterRoot player = MobKit.Boot();
		Mob_Agari_DBoss m = Agari(new Vector3(0f, 0f, 7f));
		Assert.True(Engine.RunUntil(() => m.myHPUILabel != null, 2f));
		Assert.Equal("5000/5000", m.myHPUILabel.text);
		Assert.True(Engine.RunUntil(() => GameObject.Find("AgariTentacle(Clone)") != null, 4f));
		Engine.Step();
		Assert.True(m.m_pLine.enabled);
		Assert.True(Engine.RunUntil(() => player.ImHit > 0, 1f));
		// The first lash costs the player exactly 100 hit points.
		Assert.Equal(100f, (float)player.hitPointMax - (float)player.hitPoint);
		Assert.True(Engine.RunUntil(() => GameObject.Find("AgariTentacle(Clone)") == null, 1f));
		Engine.Step();
		Assert.False(m.m_pLine.enabled);
		Assert.True(Engine.RunUntil(() => player.ImHit == 2, 3f));
		// By the second hit the total is about 200, so each lash costs about 100.
		Assert.InRange((float)player.hitPointMax - (float)player.hitPoint, 190f, 210f);

		// Up to 200 shots, one a frame, bring its 5000 points down to 0.
		MobKit.ShootUntilDead(m, 200);
		Assert.Equal("0/5000", m.myHPUILabel.text);
		Engine.Run(1.5f);
		// Within 1.5 s of its death it has dropped 3 to 5 D item cases.
		Assert.InRange(Count("itemCaseD(Clone)"), 3, 5);
	}

	[Fact]
	public void ABlastTakesAtLeastTwoThousandAndSetsItBurningSoShotsBiteHalfAgainHarder()
	{
		MobKit.Boot();
		Mob_Agari_DBoss m = Agari(new Vector3(0f, 0f, 12f));
		Engine.Step();
		GameObject blast = Object.Instantiate(Scene.One.effects[3], m.transform.position + Vector3.right * 3f, Quaternion.identity) as GameObject;
		Explosion explosion = blast.GetComponent<Explosion>();
		explosion.Set(0f, 10f, 100f, 200f, 4f, 1f, 2f, 0f, false, 4f);
		m.SendMessage("HitByExplosion", explosion);
		// The blast takes 2000, leaving 5000 − 2000 = 3000.
		Assert.Equal(3000f, (float)m.hitPoint);
		Assert.True(m.EffectBurning.isPlaying);
		m.StartHit(100f, Mob.AttackType.bullet, Vector3.zero);
		// While it burns, a bullet hit of 100 takes 150.
		Assert.Equal(2850f, (float)m.hitPoint);
		Engine.Run(3.1f);
		m.StartHit(100f, Mob.AttackType.bullet, Vector3.zero);
		// After 3.1 s the same hit takes only 100, so the burning bonus has ended by then.
		Assert.Equal(2750f, (float)m.hitPoint);
	}

	[Fact]
	public void KilledOnItsWayToEatAMobItStaysDead()
	{
		MobKit.Boot();
		Mob_Agari_DBoss m = Agari(new Vector3(0f, 0f, 30f));
		Mob_Zombie prey = MobKit.Make<Mob_Zombie>(new Vector3(1.8f, 0f, 30f), typeof(RagdollControl));
		// The prey is a zombie 1.8 m away with a ragdoll of six kinematic bones.
		for (int i = 0; i < 6; i++) MobKit.Node("bone" + i, prey.myCharaModelTransform, typeof(Rigidbody)).rigidbody.isKinematic = true;
		MobKit.Wake(prey);
		// The test reads a nav speed of 4.5 as the devourer heading for its prey.
		Assert.True(Engine.RunUntil(() => m.myNavMeshAgent.speed == 4.5f, 5f));
		// Damage equal to its remaining hit points kills it exactly, and half a second later it
		// must still be in the dead action.
		m.StartHit(m.hitPoint, Mob.AttackType.bullet, Vector3.zero);
		Engine.Run(0.5f);
		Assert.Equal(Mob.SolidAction.dead, m.currentSolidAction);
	}
}
