/*
 * Checks the bouncing electric ball. Its ProjectileCollision starts disabled, as in the prefab,
 * while ProjectileHitBounce deals with walls, the player, the ball's lifetime and the arena's
 * bounds. Unless a test overrides them, each ball gets a 10 s lifetime, three bounces and 50
 * damage.
 */
using UnityEngine;
using Xunit;

public class ProjectileHitBounceTests : GameTest
{
	// an electric ball as the prefab holds it: its collision switched off until the ball is clear of its shooter
	static ProjectileHitBounce Ball(Vector3 from, float speed)
	{
		GameObject go = ProjectileKit.Projectile(from, speed, typeof(ProjectileCollision), typeof(ProjectileHitBounce));
		go.GetComponent<ProjectileCollision>().enabled = false;
		ProjectileHitBounce ball = go.GetComponent<ProjectileHitBounce>();
		ball.lifeTimeLimit = 10f; ball.bounceCountLimit = 3; ball.damage = 50f;
		return ball;
	}

	static GameObject LongWall(float x)
	{
		GameObject wall = ProjectileKit.Wall(new Vector3(x, 0f, 0f));
		wall.GetComponent<BoxCollider>().size = new Vector3(1f, 4f, 30f);
		return wall;
	}

	[Fact]
	public void TheBallBouncesOffWallsWithASparkEachTimeAndGoesAtItsLimit()
	{
		ProjectileKit.Boot();
		// The walls at x 8 and 12 have their inner faces at 8.5 and 11.5. The ball starts between
		// them, flying +x at 10 m/s.
		LongWall(8f); LongWall(12f);
		ProjectileHitBounce ball = Ball(new Vector3(9f, 1f, 0f), 10f);
		ball.effect_collision0 = Engine.CreatePrefab("spark");
		ball.gameObject.SetActive(true);
		Assert.True(Engine.RunUntil(() => ProjectileKit.Count("spark(Clone)") == 1, 0.5f));
		Assert.True(Vector3.Angle(ball.transform.forward, Vector3.left) <= 40.1f);
		// The first spark comes when the ball reaches the face at 11.5. The ball then heads back
		// within about 40° of -x.
		Assert.Equal(11.5f, ball.transform.position.x, 1);
		Assert.True(Engine.RunUntil(() => ball == null, 3f));
		// There are three sparks, one for each bounce up to the limit of 3, before the ball is
		// destroyed.
		Assert.Equal(3, ProjectileKit.Count("spark(Clone)"));
	}

	[Fact]
	public void TheBallHitsThePlayerOnceAndShocksHim()
	{
		shooterRoot player = ProjectileKit.Boot();
		ProjectileHitBounce ball = Ball(new Vector3(-5f, 1f, 0f), 10f);
		ball.gameObject.SetActive(true);
		Assert.True(Engine.RunUntil(() => ball == null, 1f));
		Assert.Equal(50f, ProjectileKit.Damage, 1);
		Assert.True(player.isDebuffed);
	}

	[Fact]
	public void TheBallPassesWallsInItsFirstFifthOfASecondSinksToOneMetreAndGoesAtItsLifetime()
	{
		ProjectileKit.Boot();
		LongWall(11f);
		ProjectileHitBounce ball = Ball(new Vector3(10f, 2f, 0f), 5f);
		ball.lifeTimeLimit = 1.5f;
		ball.gameObject.SetActive(true);
		Engine.Run(0.5f);
		// Starting at x 10 at 5 m/s, the ball meets the wall face at 10.5 after 0.1 s, inside the
		// first 0.2 s, so it passes through. By 0.5 s it is near x 12.5.
		Assert.True(ball.transform.position.x > 12f);
		Assert.Equal(1.5f, ball.transform.position.y, 1);
		Engine.Run(0.9f);
		Assert.False(ball == null);
		// With a 1.5 s lifetime, the ball still exists at 1.4 s and is gone by 1.6 s.
		Assert.True(Engine.RunUntil(() => ball == null, 0.2f));
	}

	[Fact]
	public void TheBallIsGoneOnceItLeavesTheArena()
	{
		ProjectileKit.Boot();
		ProjectileHitBounce ball = Ball(new Vector3(18f, 1f, 0f), 10f);
		ball.gameObject.SetActive(true);
		Engine.Run(0.18f);
		Assert.False(ball == null);
		// From x 18 at 10 m/s, the ball is near x 19.8 at 0.18 s and is removed before it reaches
		// about x 20.8.
		Assert.True(Engine.RunUntil(() => ball == null, 0.1f));
	}
}
