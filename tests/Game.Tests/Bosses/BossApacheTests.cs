/*
 * Drives the Apache boss of stage Up002 through the frame loop. In the first test, the Boss event
 * brings the helicopter in to hover above the player and fire. Two player-gun hits then bring it
 * down onto the Clear event, which becomes the player's auto-play. The second test shows that the
 * helicopter never fires until StartBattle, even while it runs.
 */
using UnityEngine;
using Xunit;

public class BossApacheTests : GameTest
{
	// Up002's Apache as its scene holds it: the helicopter with a gun and its shootable body, and the stage's Boss and Clear events.
	static BossApache MakeApache(Vector3 position)
	{
		GameObject go = new GameObject("BossApache");
		go.transform.position = position;
		BossApache apache = go.AddComponent<BossApache>();
		// The shootable body is a 3 by 2 by 6 box at the helicopter's own origin.
		BossKit.Body("ShootableObject metal", go, go.transform, Vector3.zero, new Vector3(3f, 2f, 6f));
		BossKit.EnemyGun(go.transform, "Gun");
		return apache;
	}

	[Fact]
	public void ApacheComesInShootsThePlayerAndFallsToTheClearEvent()
	{
		shooterRoot player = BossKit.Boot(2);
		BossApache apache = MakeApache(new Vector3(0f, 8f, 20f));
		EAP_Up1 boss = BossKit.Event<EAP_Up1>("Boss", "Up002_Boss");
		EAP_Up1 clear = BossKit.Event<EAP_Up1>("Clear", "Up002_Clear");
		Engine.Step();
		boss.Do();
		Engine.Run(6f);
		UILabel hp = player.panel__Play.transform.Find("UISet_Boss/Top/Label_hitPoint").GetComponent<UILabel>();
		Assert.Equal("6480/6480", hp.text);
		Vector3 offset = apache.transform.position - player.myTransform.position;
		Assert.Equal(8f, offset.y, 1);
		// After six seconds, it hovers 8 units above the player and 13 to 15 units away on the
		// ground plane.
		Assert.InRange(new Vector2(offset.x, offset.z).magnitude, 13f, 15f);
		Assert.True(player.hitPoint < player.hitPointMax);

		// The first 4000 hit takes 6480 down to 2480. The second goes past zero and kills it.
		Gun gun = BossKit.PlayerGun(4000f);
		apache.HitByGun(gun);
		Assert.Equal("2480/6480", hp.text);
		apache.HitByGun(gun);
		Assert.Equal(1, BossKit.Count(Scene.One.gos[14]));
		Assert.True(Engine.RunUntil(() => !apache.gameObject.activeSelf, 3f));
		Assert.True(apache.transform.position.y < 0f);
		Assert.Same(clear, player.externalAutoPlay);
		Assert.Equal("Up002_Clear", player.externalAutoPlayName);
		// The label has been destroyed, which Unity-style == null reports as null.
		Assert.True(hp == null);
	}

	[Fact]
	public void ApacheHoldsFireUntilTheBattleStarts()
	{
		shooterRoot player = BossKit.Boot(0);
		BossApache apache = MakeApache(new Vector3(0f, 8f, 20f));
		Engine.Step();
		apache.Run();
		Engine.Run(4f);
		Assert.Equal((float)player.hitPointMax, (float)player.hitPoint);
		// Run alone, without StartBattle, leaves four seconds with no shot fired and no point
		// lost.
		Assert.Equal(0, apache.FireGun);
		apache.StartBattle();
		Assert.True(Engine.RunUntil(() => apache.FireGun > 0, 3.1f));
		Assert.True(Engine.RunUntil(() => player.hitPoint < player.hitPointMax, 2f));
		Assert.Equal(40f, (float)apache.myGuns[0].damageMin);
	}
}
