/*
 * Checks the two parts of a mob's shot. ProjectileCollision sweeps each step's movement against
 * the mob shots' mask and reports hits. ProjectileHit turns a hit into damage, a blast, flames and
 * a detached trail. The first class covers the sweep: fast shots, the mask, capsule width and a
 * still trigger. The second covers what each kind of hit does to the player and to the shot.
 */
using UnityEngine;
using Xunit;

public class ProjectileCollisionTests : GameTest
{
	/// <summary>
	/// An inactive shot with the blast prefab and a 1 m blast radius; the test enables it once its
	/// fields are set.
	/// </summary>
	static GameObject Shot(Vector3 from, float speed)
	{
		GameObject shot = ProjectileKit.Projectile(from, speed, typeof(ProjectileCollision), typeof(ProjectileHit));
		shot.GetComponent<ProjectileHit>().explosionGO0 = ProjectileKit.Blast();
		shot.GetComponent<ProjectileHit>().radius = 1f;
		return shot;
	}

	[Fact]
	public void AShotThatCrossesAWallBetweenTwoStepsHitsItsFace()
	{
		ProjectileKit.Boot();
		ProjectileKit.Wall(new Vector3(-10f, 0f, 0f));
		GameObject shot = Shot(new Vector3(-20f, 1f, 0f), 100f);	// 2 m a step, the wall is 1 m thick
		shot.SetActive(true);
		Assert.True(Engine.RunUntil(() => shot == null, 0.5f));
		GameObject blast = GameObject.Find("effect_explosion(Clone)");
		// The wall centred at x -10 is 1 m thick, so its near face is at -10.5. At 2 m a step the
		// shot never rests inside the wall, yet the blast is placed on that face.
		Assert.Equal(-10.5f, blast.transform.position.x, 2);
	}

	[Fact]
	public void WallsOutsideTheMaskAreCrossedAndAHitWithNoHandlerOnlyLogsAnError()
	{
		ProjectileKit.Boot();
		// The Mob layer is outside the shots' mask, so this wall is crossed; the default-layer
		// wall at -10 is not.
		ProjectileKit.Wall(new Vector3(-16f, 0f, 0f), Scene.Layer.Mob);
		ProjectileKit.Wall(new Vector3(-10f, 0f, 0f));
		GameObject shot = ProjectileKit.Projectile(new Vector3(-20f, 1f, 3f), 20f, typeof(ProjectileCollision));	// beside the player
		shot.SetActive(true);
		Engine.Run(1f);
		Assert.False(shot == null);
		Assert.True(shot.transform.position.x > -1f);
		// The shot has no ProjectileHit. Its hit on the second wall yields exactly one logged
		// error, and the shot keeps flying past x -1.
		Assert.Single(Engine.log, "error");
	}

	[Fact]
	public void ACapsuleShotCatchesWhatAThinShotPassesBy()
	{
		ProjectileKit.Boot();
		ProjectileKit.Wall(new Vector3(-10f, 0f, 4.3f));	// its edge 0.3 m beside the shots' line
		GameObject thin = Shot(new Vector3(-20f, 1f, 0f), 20f), fat = Shot(new Vector3(-20f, 1f, 0f), 20f);
		// The capsule's 0.5 m radius reaches across the 0.3 m gap, so only this shot hits the
		// wall.
		fat.GetComponent<ProjectileCollision>().capsuleRadius = 0.5f;
		thin.SetActive(true); fat.SetActive(true);
		Engine.Run(0.8f);
		Assert.True(fat == null);
		Assert.False(thin == null);
	}

	[Fact]
	public void APlayerWhoWalksIntoAStillShotTriggersIt()
	{
		ProjectileKit.Boot();
		// A still shot 0.7 m from the player at the origin. The trigger sphere on a kinematic
		// rigidbody is what reports the overlap with the player.
		GameObject mine = Shot(new Vector3(0.7f, 1f, 0f), 0f);
		mine.AddComponent<SphereCollider>().isTrigger = true;
		mine.AddComponent<Rigidbody>().isKinematic = true;
		mine.GetComponent<ProjectileHit>().damage = 100f;
		mine.GetComponent<ProjectileHit>().delayOfDestroy = 2f;
		mine.SetActive(true);
		Engine.Run(0.1f);
		// The mine is gone within 0.1 s despite its delayOfDestroy of 2, and it deals the full 100
		// damage.
		Assert.True(mine == null);
		Assert.Equal(100f, ProjectileKit.Damage, 1);
	}
}

public class ProjectileHitTests : GameTest
{
	static ProjectileHit Shot(Vector3 from, float damage, float speed = 10f)
	{
		ProjectileHit hit = ProjectileKit.Projectile(from, speed, typeof(ProjectileCollision), typeof(ProjectileHit)).GetComponent<ProjectileHit>();
		hit.explosionGO0 = ProjectileKit.Blast();
		hit.radius = 1f; hit.damage = damage; hit.delayOfDestroy = 2f;
		return hit;
	}

	[Fact]
	public void AShotThatHitsThePlayerBlowsUpOnHimWithItsFullDamage()
	{
		shooterRoot player = ProjectileKit.Boot();
		ProjectileHit shot = Shot(new Vector3(-5f, 1f, 0f), 80f);
		shot.gameObject.SetActive(true);
		Assert.True(Engine.RunUntil(() => shot == null, 1f));
		Assert.Equal(80f, ProjectileKit.Damage, 1);
		Assert.Equal(1, player.HitExplosion);
		// One explosion hit is counted on the player, and the blast sits 0.3 m short of his origin
		// on the side the shot came from.
		Assert.Equal(-0.3f, GameObject.Find("effect_explosion(Clone)").transform.position.x, 1);
	}

	[Fact]
	public void AnImmortalPlayerLetsTheShotFlyThrough()
	{
		shooterRoot player = ProjectileKit.Boot();
		player.isImmortal = true;
		ProjectileHit shot = Shot(new Vector3(-5f, 1f, 0f), 80f);
		shot.gameObject.SetActive(true);
		Engine.Run(1f);
		Assert.False(shot == null);
		Assert.True(shot.transform.position.x > 2f);
		// No blast is made at all, and after 1 s the shot is past x 2.
		Assert.Null(GameObject.Find("effect_explosion(Clone)"));
	}

	[Fact]
	public void AWallHitNearThePlayerHurtsHimByHalfLeavesFlameOnTheFloorAndDropsTheTrail()
	{
		ProjectileKit.Boot();
		// This wall's near face is at x -1.5, so the shot blows 1.5 m from the player.
		ProjectileKit.Wall(new Vector3(-1f, 0f, 0f));
		ProjectileKit.Wall(new Vector3(-4f, -0.5f, 0f)).GetComponent<BoxCollider>().size = new Vector3(8f, 1f, 8f);	// the floor, top at y 0
		ProjectileHit shot = Shot(new Vector3(-5f, 1f, 0f), 80f);
		shot.flameGO0 = Engine.CreatePrefab("flame");
		GameObject trail = MobKit.Node("trail", shot.transform, typeof(SelfDestroyInTime), typeof(TrailRenderer));
		trail.GetComponent<SelfDestroyInTime>().enabled = false;
		trail.GetComponent<TrailRenderer>().time = 1f;
		shot.gameObject.SetActive(true);
		Assert.True(Engine.RunUntil(() => shot == null, 1f));
		// A wall hit within reach of the player deals half of the shot's 80 damage.
		Assert.Equal(40f, ProjectileKit.Damage, 1);
		// The flame is dropped onto the floor's top at y 0, below the hit at y 1.
		Assert.Equal(0f, GameObject.Find("flame(Clone)").transform.position.y, 2);
		Assert.Null(trail.transform.parent);
		// The trail is unparented and its time is cut from 1 s to 0.4 s. It is then removed within
		// 2.5 s, even though its own SelfDestroyInTime is disabled.
		Assert.Equal(0.4f, trail.GetComponent<TrailRenderer>().time, 3);
		Assert.True(Engine.RunUntil(() => trail == null, 2.5f));
	}

	[Fact]
	public void AShotDownOrCaughtInABlastBlowsWhereItIs()
	{
		ProjectileKit.Boot();
		ProjectileHit downed = Shot(new Vector3(-6f, 1f, 4f), 80f, 0f), chained = Shot(new Vector3(-6f, 1f, -4f), 80f, 0f);
		downed.gameObject.SetActive(true); chained.gameObject.SetActive(true);
		Engine.Step();
		// Both shots stand still, so only the sent messages can set them off.
		downed.SendMessage("HitByGun", ProjectileKit.PlayerGun(10f));
		chained.SendMessage("HitByExplosion", ProjectileKit.Blast().GetComponent<Explosion>());
		Engine.Step();
		Assert.True(downed == null);
		Assert.False(chained == null);
		// The gun hit destroys its shot within one step. The blast hit waits a little longer,
		// under 0.12 s more.
		Assert.True(Engine.RunUntil(() => chained == null, 0.12f));
		// Each of the two ways leaves exactly one blast.
		Assert.Equal(2, ProjectileKit.Count("effect_explosion(Clone)"));
	}
}
