/*
 * Checks, at stage level 10, the hit points and damages that each boss takes up once it is live.
 * It builds every boss with its own test class's maker, including a BossDestiny with one copy
 * under a SetBossDestiny root. It then steps one frame and compares fixed numbers, so a change to
 * any boss's stage tables shows here first.
 */
using UnityEngine;
using Xunit;

public class BossAllParameterTests : GameTest
{
	[Fact]
	public void BossesStartWithTheHitPointsAndDamagesOfTheStageLevel()
	{
		shooterRoot player = BossKit.Boot(10);
		player.SetStageLevel(10);
		BossAzazel azazel = BossAzazelTests.MakeAzazel(0.5f);
		BossBeast beast = BossBeastTests.MakeBeast(new Vector3(20f, 0f, 0f));
		BossDynamo dynamo = BossDynamoTests.MakeDynamo();
		BossZelevator zelevator = BossZelevatorTests.MakeZelevator();
		Leviathan leviathan = LeviathanTests.StartLeviathan(new Vector3(0f, 0f, 50f), new Vector3(0f, 0f, 40f));
		BossTeemoVayne teemo = BossTeemoVayneTests.MakeTeemo(new Vector3(-20f, 0f, 0f));
		BossTeemoVayne_Back150418 copy = BossTeemoVayneTests.MakeBackup(new Vector3(-20f, 0f, 10f));
		BossPang pang = BossPangTests.MakePangs().NewOne(0, new Vector3(0f, 0f, -20f));
		GameObject set = new GameObject("SetBossDestiny");
		MobKit.Node("ExplosiveProjectile0", set.transform, typeof(ExplosiveProjectile));
		MobKit.Node("HomingProjectile0", set.transform, typeof(ProjectileHoming)).SetActive(false);
		// The copy is made and activated before the main BossDestiny, which receives it in its
		// list. The copy ends with a tenth of the main one's hit points: 2100 against 21000.
		BossDestiny destinyCopy = BossDestinyTests.MakeDestiny(set.transform, "DestinyCopy", new BossDestiny[0]);
		destinyCopy.gameObject.SetActive(true);
		BossDestiny destiny = BossDestinyTests.MakeDestiny(set.transform, "BossDestiny", new[] { destinyCopy });
		destiny.gameObject.SetActive(true);
		// One frame runs so that the bosses, activated above, set their values before any is read.
		Engine.Step();

		Assert.Equal(11000f, azazel.hitPointMax);
		Assert.Equal(7f, azazel.damage_bigLaser);
		Assert.Equal(210f, azazel.damage_forceField);
		Assert.Equal(280f, azazel.damage_spear);
		Assert.Equal(8000f, (float)beast.maxHitPoint);
		Assert.Equal(210f, (float)beast.damageA);
		Assert.Equal(350f, (float)beast.damageB);
		// Compared to three decimals, since the rate is a fraction and an exact float match would
		// be brittle.
		Assert.Equal(0.3f, beast.berserkCunningRate, 3);
		Assert.Equal(9500f, (float)dynamo.hitPointMax);
		Assert.Equal(400f, (float)dynamo.damage_jump);
		Assert.Equal(11000f, zelevator.hitPoint);
		Assert.Equal(15000f, (float)leviathan.maxHitPoint);
		Assert.Equal(210f, (float)leviathan.damageB);
		Assert.Equal(6000f, (float)teemo.hitPointMax);
		Assert.Equal(60f, (float)teemo.myGun.damageMin);
		Assert.Equal(400f, (float)teemo.damageMushroomMine);
		Assert.Equal(6000f, (float)copy.hitPointMax);
		Assert.Equal(400f, (float)copy.damageMushroomMine);
		Assert.Equal(800f, (float)pang.hitPointMax);
		Assert.Equal(150f, pang.damage);
		Assert.Equal(21000f, (float)destiny.hitPointMax);
		Assert.Equal(2100f, (float)destinyCopy.hitPointMax);
		Assert.Equal(520f, (float)destiny.rushDamages[0]);
	}
}
