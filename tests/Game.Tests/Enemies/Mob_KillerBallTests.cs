/*
 * Scenario tests for the killer ball. It wakes with its lamp on when the player comes within six
 * metres. It then spins at 120° a second, firing phase balls forward and, 0.1 s later, backward.
 * It stops firing once he is out of reach and dies in an explosion. Blasts do not hurt it, whether
 * it is asleep or awake.
 */
using UnityEngine;
using Xunit;

public class Mob_KillerBallTests : GameTest
{
	// the killer ball with its lamp and its phase-ball prefab (a trigger ball that slows down, and its blast)
	static Mob_KillerBall KillerBall(Vector3 position)
	{
		Mob_KillerBall m = MobKit.Make<Mob_KillerBall>(position);
		m.Lamp = MobKit.Node("Lamp", m.transform);
		m.Lamp.SetActive(false);
		GameObject ball = Engine.CreatePrefab("PhaseBall");
		// The phase ball is a gravity-free trigger with a radius of 0.2 m.
		ball.AddComponent<Rigidbody>().useGravity = false;
		ball.AddComponent<SphereCollider>().isTrigger = true;
		ball.GetComponent<SphereCollider>().radius = 0.2f;
		ball.AddComponent<ProjectileBall>();
		GameObject blast = MobKit.Blast("effect_phaseBlast");
		ball.AddComponent<PhaseBall>().explosionGO0 = blast;
		m.phaseBall0 = ball;
		return MobKit.Wake(m);
	}

	[Fact]
	public void NearItSpinsFiringPhaseBallsBothWaysUntilThePlayerIsOutOfReachAndBlowsUpWhenShot()
	{
		shooterRoot player = MobKit.Boot();
		Mob_KillerBall m = KillerBall(new Vector3(0f, 0f, 5f));
		Engine.Step();
		Assert.True(m.Lamp.activeSelf);
		float yaw = m.transform.eulerAngles.y;
		Engine.Run(0.5f);
		// 60° in 0.5 s, which is 120° a second.
		Assert.Equal(60f, Mathf.DeltaAngle(yaw, m.transform.eulerAngles.y), 0);
		PhaseBall[] balls = Object.FindObjectsOfType<PhaseBall>();
		Assert.InRange(balls.Length, 4, 6);
		Assert.Equal(180f - 12f, Quaternion.Angle(balls[0].transform.rotation, balls[1].transform.rotation), 0);	// backwards 0.1 s (12°) later
		Assert.True(Engine.RunUntil(() => player.ImHit > 0, 5f));
		Assert.Equal(100f, (float)player.hitPointMax - (float)player.hitPoint);

		// At z -5 the player is 10 m from the ball, beyond six metres; from then on the count of
		// phase balls must not change.
		player.SetMyTransform(new Vector3(0f, 0f, -5f), 0f);
		Engine.Run(0.5f);
		int fired = Object.FindObjectsOfType<PhaseBall>().Length;
		Engine.Run(1f);
		Assert.Equal(fired, Object.FindObjectsOfType<PhaseBall>().Length);

		MobKit.ShootUntilDead(m);
		Assert.NotNull(Object.FindObjectOfType<Explosion>());
		GameObject go = m.gameObject;
		Engine.Step();
		// The object is destroyed within one step of its death.
		Assert.True(go == null);
	}

	[Fact]
	public void ItSleepsUntilThePlayerComesWithinSixMetresAndBlastsDoNotHurtIt()
	{
		shooterRoot player = MobKit.Boot();
		Mob_KillerBall m = KillerBall(new Vector3(0f, 0f, 7f));
		Engine.Run(1f);
		Assert.False(m.Lamp.activeSelf);
		Assert.Null(Object.FindObjectOfType<PhaseBall>());
		m.SendMessage("HitByExplosion", Object.Instantiate(Scene.One.effects[3]).GetComponent<Explosion>());
		Assert.Equal((float)m.hitPointMax, (float)m.hitPoint);
		// At 1.5 m away, within six metres, a single step wakes it.
		player.SetMyTransform(new Vector3(0f, 0f, 1.5f), 0f);
		Engine.Step();
		Assert.True(m.Lamp.activeSelf);
	}
}
