using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

// The bosses' tuning by stage level (shooterRoot.NowStageLevel): hit points, damages, evasion and experience grow
// linearly with the level. Each boss calls its setter in Start, then fills its hit points from hitPointMax.
public static class BossAllParameter {

	// BossTeemoVayne and its dated copy BossTeemoVayne_Back150418 both call this from Start, once their oneThis is set
	public static void BossTeemoVayneSet (int level) {
		BossTeemoVayne boss = BossTeemoVayne.oneThis;
		if (boss != null) {
			// Level 4 gives 1000 + 2000 = 3000 hit points. The copy below uses the same formulas,
			// so the two stay identical.
			boss.hitPointMax = 1000f + 500f * level;
			boss.myGun.shootAccuracy = 0.5f + 0.005f * level;
			boss.myGun.damageMin = 40f + 2f * level;
			boss.myGun.damageRandom = 0f;
			boss.damagePhaseBall = 70f + 8f * level;
			boss.damageMushroomMine = 300f + 10f * level;
			boss.evasionRate = 0.01f * level;
			boss.BossExperiencePoint = 200 + 80 * level;
		}
		BossTeemoVayne_Back150418 copy = BossTeemoVayne_Back150418.oneThis;
		if (copy != null) {
			copy.hitPointMax = 1000f + 500f * level;
			copy.myGun.shootAccuracy = 0.5f + 0.005f * level;
			copy.myGun.damageMin = 40f + 2f * level;
			copy.myGun.damageRandom = 0f;
			copy.damagePhaseBall = 70f + 8f * level;
			copy.damageMushroomMine = 300f + 10f * level;
			copy.evasionRate = 0.01f * level;
			copy.BossExperiencePoint = 200 + 80 * level;
		}
	}

	/// <summary>
	/// Reads BossAzazel.oneThis without a null check, so BossAzazel.Start must assign oneThis
	/// before calling this. Level 5 gives 3000 + 4000 = 7000 hit points.
	/// </summary>
	public static void BossAzazelSet (int level) {
		BossAzazel boss = BossAzazel.oneThis;
		boss.hitPointMax = 3000f + 800f * level;
		boss.damage_thinLaser = 50f + 3f * level;
		boss.damage_bigLaser = 5f + 0.2f * level;		// taken every physics step the big laser holds the player
		boss.damage_forceField = 150f + 6f * level;
		boss.damage_handShoot = 80f + 4f * level;
		boss.damage_stone = 200f + 8f * level;
		// Hit points of each stone the boss raises, not of the boss itself.
		boss.hitPointMax_stone = 300f + 20f * level;
		boss.damage_spear = 200f + 8f * level;
	}

	public static void BossBeastSet (int level) {
		BossBeast boss = BossBeast.oneThis;
		boss.maxHitPoint = 2000f + 600f * level;
		boss.damageA = 150f + 6f * level;
		boss.damageB = 250f + 10f * level;
		boss.evasionRate = 0.01f * level;
		// Capped at 0.8, which is reached at level 60 (0.2 + 0.6); higher levels add nothing here.
		boss.berserkCunningRate = Mathf.Min(0.2f + 0.01f * level, 0.8f);
		boss.BossExperiencePoint = 250 + 90 * level;
	}

	// the three copies of Destiny (no copys of their own) are a tenth of her
	public static void BossDestinySet (BossDestiny boss, int level) {
		boss.hitPointMax = 1000f + 500f * level;
		// copys must not be null here. At level 2 Destiny gets 2000 hit points and each copy 200.
		if (boss.copys.Length == 0) boss.hitPointMax = boss.hitPointMax * 0.1f;
		boss.evasionRate = 0.2f;
		// One entry per slash of the three-slash attack, with the third heavier: level 10 gives
		// 90, 90 and 140.
		boss.threeSlashDamages = new ObscuredFloat[] { 50f + 4f * level, 50f + 4f * level, 100f + 4f * level };
		boss.chargeSlashDamage = 100f + 7f * level;
		boss.rushDamages = new ObscuredFloat[] { 200f + 8f * level, 150f + 6f * level, 100f + 4f * level, 80f + 4f * level };
		boss.finalSlashDamage = 300f + 10f * level;
		boss.paperDamage = 100f + 5f * level;
		boss.BossExperiencePoint = 200 + 80 * level;
	}

	public static void BossDynamoSet (int level) {
		BossDynamo boss = BossDynamo.oneThis;
		boss.hitPointMax = 2500f + 700f * level;
		boss.damage_DualCannonShoot = 60f + 3f * level;
		boss.damage_ClusterShoot = 120f + 5f * level;
		boss.damage_PlasmaShootSlow = 150f + 6f * level;
		boss.damage_PlasmaShootBig = 250f + 10f * level;
		boss.damage_rush = 200f + 8f * level;
		boss.damage_jump = 300f + 10f * level;
		boss.BossExperiencePoint = 250 + 90 * level;
	}

	// one pang of the swarm: the first one's hit points are set again by BossPang.SetFirstOne
	public static void BossPangSet (BossPang boss, int level) {
		boss.hitPointMax = 500f + 30f * level;
		// Unlike the other bosses, the pang's hit points are filled here rather than in its own
		// Start.
		boss.hitPoint = boss.hitPointMax;
		boss.damage = 50f + 10f * level;
		boss.evasionRate = 0.5f + 0.01f * level;
		boss.BossExperiencePoint = 200 + 80 * level;
	}

	public static void BossZelevatorSet (int level) {
		// Only hit points scale for this boss; none of its other values are set here.
		BossZelevator.oneThis.hitPointMax = 3000f + 800f * level;
	}

	public static void LeviathanSet (Leviathan boss, int level) {
		boss.maxHitPoint = 5000f + 1000f * level;
		boss.damageA = 200f + 8f * level;
		boss.damageB = 150f + 6f * level;
		boss.damageC = 300f + 10f * level;
		boss.evasionRate = 0.01f * level;
		boss.BossExperiencePoint = 300 + 100 * level;
	}
}
