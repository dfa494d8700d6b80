/*
 * Checks how projectiles move, how they end, and what their collisions do. Each helper builds the
 * projectile with its fields set before activation and runs the engine for set times. The expected
 * positions and velocities come from speed multiplied by time. Projectile130530 has non-public
 * speed and target fields, which the helper writes by reflection. The last tests drop physics
 * bodies onto colliders and look for the destroyed glass or the spawned effect.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class ProjectileBallTests : GameTest
{
	/// <summary>
	/// The ball faces +x (yaw 90). Its speed eases from 10 to 2 over 0.5 s, and it can optionally
	/// get a Rigidbody without gravity.
	/// </summary>
	static ProjectileBall Shoot(bool withBody)
	{
		var go = new GameObject("PhaseBall");
		go.SetActive(false);
		go.transform.eulerAngles = new Vector3(0f, 90f, 0f);
		if (withBody) go.AddComponent<Rigidbody>().useGravity = false;
		ProjectileBall ball = go.AddComponent<ProjectileBall>();
		ball.speed = 10f; ball.speedB = 2f; ball.changeDuration = 0.5f;
		go.SetActive(true);
		return ball;
	}

	[Fact]
	public void BallFliesForwardEasingFromFirstToSecondSpeed()
	{
		ProjectileBall ball = Shoot(false);
		Engine.Run(1f);
		// A linear ease averages 6 m/s over the first 0.5 s (3 m) and then runs at 2 m/s for 0.5 s
		// (1 m), so about 4 m in total.
		Assert.InRange(ball.transform.position.x, 3.7f, 4.3f);
		Assert.Equal(0f, ball.transform.position.z, 3);
	}

	[Fact]
	public void BallWithRigidbodyGetsTheSpeedAsVelocity()
	{
		ProjectileBall ball = Shoot(true);
		Engine.Run(0.26f);
		// At 0.26 s the velocity is near the midpoint of 6, and by 0.76 s it has settled at 2,
		// written to the Rigidbody velocity.
		Assert.InRange(ball.rigidbody.velocity.x, 5.5f, 6.5f);
		Engine.Run(0.5f);
		Assert.Equal(2f, ball.rigidbody.velocity.x, 3);
	}
}

public class Projectile130530Tests : GameTest
{
	// speed and toPosition are internal: the Gun sets them before activating the tracer.
	static Projectile130530 Fire(Vector3 to, float maxDistance)
	{
		Transform gun = new GameObject("Gun").transform;
		var trail = new GameObject("ProjectileTrailB");
		trail.transform.parent = gun;
		trail.SetActive(false);
		Projectile130530 p = trail.AddComponent<Projectile130530>();
		p.maxDistance = maxDistance;
		trail.transform.LookAt(to);
		// GetField with NonPublic and Instance finds the fields by name, so renaming them breaks
		// this at run time rather than at compile time.
		typeof(Projectile130530).GetField("toPosition", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(p, to);
		typeof(Projectile130530).GetField("speed", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(p, 40f);
		trail.SetActive(true);
		return p;
	}

	[Fact]
	public void TracerFliesToTheHitPointThenHidesBackAtTheGun()
	{
		Projectile130530 p = Fire(new Vector3(4f, 0f, 0f), 10f);
		Engine.Run(0.08f);
		Assert.True(p.gameObject.activeSelf);
		// 40 m/s times 0.08 s is 3.2 m, still short of the 4 m target.
		Assert.Equal(3.2f, p.transform.position.x, 2);
		Engine.Run(0.04f);
		// By 0.12 s the tracer would have covered 4.8 m and passed the target, so it is hidden and
		// moved back to the gun's origin.
		Assert.False(p.gameObject.activeSelf);
		Assert.Equal(Vector3.zero, p.transform.localPosition);
	}

	[Fact]
	public void TracerGivesUpAtMaxDistance()
	{
		Projectile130530 p = Fire(new Vector3(20f, 0f, 0f), 2f);
		// With a maximum of 2, the tracer is still flying at 0.04 s (1.6 m) and hidden at 0.06 s
		// (2.4 m), even though the target is 20 m away.
		Engine.Run(0.04f);
		Assert.True(p.gameObject.activeSelf);
		Engine.Run(0.02f);
		Assert.False(p.gameObject.activeSelf);
	}
}

public class ProjectileHomingTests : GameTest
{
	static ProjectileHoming Launch(Transform target, float rotateFactor)
	{
		ProjectileHoming m = Make<ProjectileHoming>("Missile");
		m.target = target; m.moveSpeed = 5f; m.rotateSpeed = 180f; m.rotateFactor = rotateFactor;
		return m;
	}

	[Fact]
	public void MissileTurnsTowardsAndReachesItsTarget()
	{
		Transform target = new GameObject("Player").transform;
		target.position = new Vector3(10f, 0f, 0f);
		ProjectileHoming m = Launch(target, 1f);
		// With a target 10 m along +x, the missile gets within 0.3 m inside 5 s and ends pointing
		// roughly along +x.
		Assert.True(Engine.RunUntil(() => Vector3.Distance(m.transform.position, target.position) < 0.3f, 5f));
		Assert.True(Vector3.Dot(m.transform.forward, Vector3.right) > 0.9f);
	}

	[Fact]
	public void LowRotateFactorOnlyTurnsWhileTheTargetIsFarOffAxisSoTheMissileCircles()
	{
		Transform target = new GameObject("Player").transform;
		target.position = new Vector3(10f, 0f, 0f);
		ProjectileHoming m = Launch(target, 0.5f);
		Engine.Run(3f);
		// With a factor of 0.5 the target stays 75° to 90° off the nose and more than 5 m away
		// after 3 s, so the missile circles.
		Assert.InRange(Vector3.Angle(m.transform.forward, target.position - m.transform.position), 75f, 90f);
		Assert.True(Vector3.Distance(m.transform.position, target.position) > 5f);
	}
}

public class HitAndDestroyTests : GameTest
{
	[Fact]
	public void GlassBreaksWhenSomethingHitsIt()
	{
		var glass = new GameObject("Glass");
		HitAndDestroy hit = Make<HitAndDestroy>("GlassCollider");
		hit.gameObject.AddComponent<BoxCollider>();
		hit.myObject = glass;
		Rigidbody rock = Make<Rigidbody>("Rock", new Vector3(0f, 3f, 0f));
		rock.gameObject.AddComponent<SphereCollider>();
		// The rock falls from y 3 onto the glass collider. With unit primitives the gap is 2 m,
		// which takes about 0.64 s under default gravity, so at 0.3 s the glass still stands.
		Engine.Run(0.3f);
		Assert.False(glass == null);
		Assert.True(Engine.RunUntil(() => glass == null, 1.5f));
	}
}

public class EffectAtCollisionTests : GameTest
{
	[Fact]
	public void SparkAppearsAtTheContactPointWithTheEffectsRotation()
	{
		var spark = new GameObject("Spark");
		spark.transform.eulerAngles = new Vector3(0f, 45f, 0f);
		spark.SetActive(false);
		var floor = new GameObject("Floor");
		floor.AddComponent<BoxCollider>().size = new Vector3(10f, 1f, 10f);
		Rigidbody ball = Make<Rigidbody>("Ball", new Vector3(1f, 3f, 2f));
		ball.gameObject.AddComponent<SphereCollider>();
		ball.gameObject.AddComponent<EffectAtCollision>().effect0 = spark;
		// GameObject.Find only finds active objects, so finding the clone shows it was activated.
		Assert.True(Engine.RunUntil(() => GameObject.Find("Spark(Clone)") != null, 2f));
		GameObject clone = GameObject.Find("Spark(Clone)");
		// The clone sits at the contact point on top of the floor (y 0.5) under the ball, keeps
		// the template's 45° yaw, and leaves the template inactive.
		Assert.Equal(0f, Vector3.Distance(new Vector3(1f, 0.5f, 2f), clone.transform.position), 1);
		Assert.Equal(45f, clone.transform.eulerAngles.y, 2);
		Assert.False(spark.activeSelf);
	}
}
