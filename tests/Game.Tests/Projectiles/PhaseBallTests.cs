/*
 * Checks the phase ball, a trigger sphere on a gravity-free rigidbody flying along +x. It blows up
 * on a mortal player and deals its full damage. It passes an immortal player and ground-layer
 * walls. Against wall-layer walls it blows up at a point that depends on its speed. Only a slow
 * ball sinks toward a height of 1 m.
 */
using UnityEngine;
using Xunit;

public class PhaseBallTests : GameTest
{
	// the ball as a mob fires it: a trigger on a rigidbody flying along +x, with the damage its shooter gives it
	static PhaseBall Ball(Vector3 from, float speed)
	{
		GameObject go = ProjectileKit.Projectile(from, speed, typeof(Rigidbody), typeof(SphereCollider), typeof(PhaseBall));
		go.rigidbody.useGravity = false;
		go.GetComponent<SphereCollider>().isTrigger = true;
		go.GetComponent<SphereCollider>().radius = 0.3f;
		PhaseBall ball = go.GetComponent<PhaseBall>();
		ball.explosionGO0 = ProjectileKit.Blast();
		ball.damage = 60f;
		return ball;
	}

	[Fact]
	public void TheBallBlowsUpOnThePlayer()
	{
		ProjectileKit.Boot();
		PhaseBall ball = Ball(new Vector3(-5f, 1f, 0f), 5f);
		ball.gameObject.SetActive(true);
		// The comparison with null uses Unity's equality, so it turns true once the ball has been
		// destroyed.
		Assert.True(Engine.RunUntil(() => ball == null, 2f));
		Assert.Equal(60f, ProjectileKit.Damage, 1);
		// The ball flies from x -5 toward the player at the origin, so the blast lands between 0.5
		// and 0.9 m short of him.
		Assert.InRange(GameObject.Find("effect_explosion(Clone)").transform.position.x, -0.9f, -0.5f);
	}

	[Fact]
	public void AnImmortalPlayerAndTheGroundDoNotStopIt()
	{
		shooterRoot player = ProjectileKit.Boot();
		player.isImmortal = true;
		ProjectileKit.Wall(new Vector3(-3f, 0f, 0f), Scene.Layer.Ground);
		PhaseBall ball = Ball(new Vector3(-5f, 1f, 0f), 5f);
		ball.gameObject.SetActive(true);
		Engine.Run(1.6f);
		Assert.False(ball == null);
		// After 1.6 s at 5 m/s from x -5, the ball is near x 3. Being past 2.5 shows it crossed
		// both the ground-layer wall at -3 and the player.
		Assert.True(ball.transform.position.x > 2.5f);
	}

	[Fact]
	// the fast ball's look-back ray meets its own trigger sphere first (raycasts hit triggers in Unity 4), so it blows
	// 0.4 m behind its own back surface
	public void OnAWallASlowBallBlowsWhereItIsAFastOneFurtherBack()
	{
		ProjectileKit.Boot();
		ProjectileKit.Wall(new Vector3(-2f, 0f, 0f), Scene.Layer.Wall).GetComponent<BoxCollider>().size = new Vector3(1f, 4f, 20f);
		PhaseBall slow = Ball(new Vector3(-6f, 1f, 4f), 5f), fast = Ball(new Vector3(-6f, 1f, -4f), 20f);
		slow.gameObject.SetActive(true); fast.gameObject.SetActive(true);
		Assert.True(Engine.RunUntil(() => slow == null && fast == null, 1f));
		foreach (Explosion blast in Object.FindObjectsOfType<Explosion>())
		{
			// The wall at x -2 is 1 m thick, so its near face is at -2.5. The slow ball (z 4)
			// blows within 0.4 m of that face. The fast ball (z -4) blows about 1 to 1.4 m short
			// of it.
			if (blast.transform.position.z < 0f) Assert.InRange(blast.transform.position.x, -3.9f, -3.45f);
			else Assert.InRange(blast.transform.position.x, -2.9f, -2.7f);
		}
		Assert.Equal(2, Object.FindObjectsOfType<Explosion>().Length);
	}

	[Fact]
	public void ASlowBallSinksToOneMetreAFastOneKeepsItsHeight()
	{
		ProjectileKit.Boot();
		PhaseBall slow = Ball(new Vector3(-10f, 2f, 4f), 5f), fast = Ball(new Vector3(-10f, 2f, -4f), 11f);
		slow.GetComponent<ProjectileBall>().speedB = 5f; fast.GetComponent<ProjectileBall>().speedB = 11f;
		slow.gameObject.SetActive(true); fast.gameObject.SetActive(true);
		Engine.Run(0.5f);
		// Starting at y 2, the slow ball has sunk halfway to 1 m after 0.5 s. The ball at 11 m/s
		// keeps y 2 to three decimals.
		Assert.Equal(1.5f, slow.transform.position.y, 1);
		Assert.Equal(2f, fast.transform.position.y, 3);
	}
}
