/*
 * Checks Mob_SniperTower, which stays in a0Stay while the player is in view, until an ally tower
 * is shot. TowerCalledByAnAlly places the player and two towers, wakes them, shoots one and waits
 * for a snipe mark; both tests start from there. The mark is parented to the tower, follows the
 * player, and is gone once the shot lands or the tower loses sight.
 */
using UnityEngine;
using Xunit;

public class Mob_SniperTowerTests : GameTest
{
	// two towers before the player; the ally is shot and calls for help
	static Mob_SniperTower TowerCalledByAnAlly(shooterRoot player)
	{
		player.SetMyTransform(new Vector3(0f, 0f, -1f), 0f);	// a help call to the world's origin is no call (helpingPosition zero)
		Mob_SniperTower ally = Mob_SniperTests.Rifleman<Mob_SniperTower>(new Vector3(-2f, 0f, 9f));
		Mob_SniperTower tower = Mob_SniperTests.Rifleman<Mob_SniperTower>(new Vector3(2f, 0f, 9f));
		// Three seconds with the player in view must leave the tower idle.
		Engine.Run(3f);
		Assert.Equal(Mob.MobAIState.a0Stay, tower.currentMobAIState);
		MobKit.Shoot(ally);
		Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<Effect_snipe_Mob>() != null, 3f));
		return tower;
	}

	[Fact]
	public void ATowerSniperWaitsUnseeingUntilAnAllyCallsThenMarksAndSnipesThePlayer()
	{
		shooterRoot player = MobKit.Boot();
		Mob_SniperTower tower = TowerCalledByAnAlly(player);
		Effect_snipe_Mob mark = Object.FindObjectOfType<Effect_snipe_Mob>();
		Assert.Same(tower.transform, mark.transform.parent);
		Transform ring = mark.transform.Find("Ring");
		Engine.Run(1f);
		Assert.InRange(Vector3.Distance(player.transform.position, mark.transform.position), 0f, 0.01f);
		// After one second the Ring's scale must be 3.5 to 4.2 and its billboard rotateSpeedZ 200
		// to 300.
		Assert.InRange(ring.localScale.x, 3.5f, 4.2f);
		Assert.InRange(ring.GetComponent<simpleRotateBillboard>().rotateSpeedZ, 200f, 300f);
		// The shot lands within 2 more seconds, for exactly 400.
		Assert.True(Engine.RunUntil(() => player.ImHit > 0, 2f));
		Assert.Equal((float)player.hitPointMax - 400f, (float)player.hitPoint);
		Engine.Step();
		Assert.True(mark == null);
	}

	[Fact]
	public void LosingSightOfThePlayerGreysTheMarkThenDropsTheAim()
	{
		shooterRoot player = MobKit.Boot();
		Mob_SniperTower tower = TowerCalledByAnAlly(player);
		Effect_snipe_Mob mark = Object.FindObjectOfType<Effect_snipe_Mob>();
		Material ring = mark.GetComponentInChildren<MeshRenderer>().material;
		Engine.Run(1f);
		Assert.Equal(Color.red, ring.GetColor("_TintColor"));
		GameObject wall = new GameObject("Wall");
		// The 10 by 4 m box at z = 4 stands between the player at z = -1 and the towers at z = 9.
		wall.transform.position = new Vector3(0f, 1f, 4f);
		wall.AddComponent<BoxCollider>().size = new Vector3(10f, 4f, 0.5f);
		// Within two steps the ring must turn grey and the mark must be destroyed.
		Engine.Step();
		Engine.Step();
		Assert.Equal(Color.gray, ring.GetColor("_TintColor"));
		Assert.True(mark == null);
		// With the aim dropped, no hit may follow for 3 s.
		Engine.Run(3f);
		Assert.Equal(0, player.ImHit);
	}
}
