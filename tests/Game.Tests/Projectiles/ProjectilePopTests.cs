/*
 * Checks the bomb that splits into pops. On a wall it stops, plays its sound, drops, and scatters
 * pops in a ring. Shot twice or caught in a blast, it bursts with only its effect. With no pops,
 * it logs an error and stays where it stopped.
 */
using UnityEngine;
using Xunit;

public class ProjectilePopTests : GameTest
{
	static ProjectilePop Bomb(Vector3 from, float speed)
	{
		GameObject go = ProjectileKit.Projectile(from, speed, typeof(AudioSource), typeof(ProjectileCollision), typeof(ProjectilePop));
		// A one-second silent clip, so that audio.isPlaying can be checked when the bomb stops.
		go.audio.clip = AudioClip.Create("pop", 44100, 1, 44100, false);
		ProjectilePop bomb = go.GetComponent<ProjectilePop>();
		bomb.effect0 = Engine.CreatePrefab("popEffect");
		bomb.pop0 = Engine.CreatePrefab("pop");
		return bomb;
	}

	[Fact]
	public void TheBombStopsAtAWallDropsAndScattersItsPopsInARing()
	{
		ProjectileKit.Boot();
		ProjectileKit.Wall(new Vector3(-2f, 0f, 0f));
		ProjectilePop bomb = Bomb(new Vector3(-6f, 2f, 0f), 10f);
		bomb.gameObject.SetActive(true);
		Assert.True(Engine.RunUntil(() => GameObject.Find("popEffect(Clone)") != null, 1f));
		Assert.True(bomb.audio.isPlaying);
		// The bomb stops its flight by disabling its ProjectileBall.
		Assert.False(bomb.GetComponent<ProjectileBall>().enabled);
		// The bomb was fired at y 2 but its effect appears at y 0.8, so it has dropped before it
		// bursts.
		Assert.Equal(0.8f, GameObject.Find("popEffect(Clone)").transform.position.y, 3);
		Assert.True(Engine.RunUntil(() => bomb == null, 0.3f));
		GameObject[] pops = System.Array.FindAll(Object.FindObjectsOfType<GameObject>(), g => g.name == "pop(Clone)");
		Assert.Equal(8, pops.Length);
		// Eight pops with adjacent headings 45° apart (360 / 8), each at the bomb's 0.8 m height.
		Assert.Equal(45f, Vector3.Angle(pops[0].transform.forward, pops[1].transform.forward), 1);
		Assert.InRange(pops[0].transform.position.x, -2.9f, -2.3f);	// where the step met the wall
		Assert.Equal(0.8f, pops[0].transform.position.y, 3);
	}

	[Fact]
	public void ShotDownOrBlastedTheBombBurstsWithoutPops()
	{
		ProjectileKit.Boot();
		ProjectilePop shot = Bomb(new Vector3(-6f, 1f, 4f), 0f), blasted = Bomb(new Vector3(-6f, 1f, -4f), 0f);
		shot.gameObject.SetActive(true); blasted.gameObject.SetActive(true);
		Engine.Step();
		Gun gun = ProjectileKit.PlayerGun(200f);
		shot.HitByGun(gun);
		Engine.Step();
		// The first 200-damage gun hit leaves the bomb in place; the second destroys it.
		Assert.False(shot == null);
		shot.HitByGun(gun);
		blasted.SendMessage("HitByExplosion", ProjectileKit.Blast().GetComponent<Explosion>());
		Engine.Step();
		Assert.True(shot == null && blasted == null);
		Assert.Equal(2, ProjectileKit.Count("popEffect(Clone)"));
		// Two burst effects and no pops at all.
		Assert.Equal(0, ProjectileKit.Count("pop(Clone)"));
	}

	[Fact]
	public void ABombWithNoPopsLogsAnErrorAndStaysWhereItStopped()
	{
		ProjectileKit.Boot();
		ProjectileKit.Wall(new Vector3(-2f, 0f, 0f));
		ProjectilePop bomb = Bomb(new Vector3(-6f, 1f, 0f), 10f);
		// popCount 0 leaves nothing to scatter.
		bomb.popCount = 0;
		bomb.gameObject.SetActive(true);
		Engine.Run(1f);
		Assert.Contains("error", Engine.log);
		Assert.False(bomb == null);
		Assert.InRange(bomb.transform.position.x, -2.9f, -2.3f);
	}
}
