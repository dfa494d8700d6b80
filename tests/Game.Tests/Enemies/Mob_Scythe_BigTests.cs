/*
 * Exercises the boss Mob_Scythe_Big: its health bar, its melee swing with blade trail and
 * knock-down, its periodic vanish and reappearance next to the player, and that a kill during the
 * swing stops the hit. Reaper builds the child nodes the mob uses (BlobShadow, and Flames with a
 * Fire particle) and links the action event and blade trail before waking it.
 */
using UnityEngine;
using Xunit;

public class Mob_Scythe_BigTests : GameTest
{
	// the great reaper as its prefab holds it: blob shadow, blade trail, flames for its dashes, the swing's hit event
	static Mob_Scythe_Big Reaper(Vector3 position)
	{
		Mob_Scythe_Big m = MobKit.Make<Mob_Scythe_Big>(position, typeof(Animator), typeof(Mob_ActionEvent), typeof(MeleeWeaponTrail));
		m.myCharaModelTransform.GetComponent<Mob_ActionEvent>().myMob = m;
		m.BladeTrail = m.myCharaModelTransform.GetComponent<MeleeWeaponTrail>();
		m.myTransparentMaterial = MobKit.Mat("ghost");
		MobKit.Node("BlobShadow", m.transform);
		m.m_pFrame = MobKit.Node("Flames", m.transform, typeof(JHAlienFlame)).GetComponent<JHAlienFlame>();
		MobKit.Node("Fire", m.m_pFrame.transform, typeof(ParticleSystem));
		return MobKit.Wake(m);
	}

	[Fact]
	public void TheBossShowsItsBarReapsThePlayerAndShotDownDropsItemsAndCrumbles()
	{
		shooterRoot player = MobKit.Boot();
		Mob_Scythe_Big m = Reaper(new Vector3(0f, 0f, 6f));
		// One step lets the health label be written; it shows current over maximum health,
		// 6000/6000 at the start.
		Engine.Step();
		Assert.Equal("6000/6000", m.myHPUILabel.text);
		Assert.True(Engine.RunUntil(() => m.currentSolidAction == Mob.SolidAction.melee, 4f));
		Assert.True(m.BladeTrail.Emit);
		m.myCharaModelTransform.SendMessage("Melee");	// the swing's hit frame (an animation event)
		Assert.True(Engine.RunUntil(() => player.ImHit > 0, 0.1f));
		Assert.InRange((float)player.hitPointMax - (float)player.hitPoint, 90f, 110f);
		Assert.Equal("KnockDown", player.playingActionName);

		MobKit.Shoot(m);
		// A single default shot must bring the fill to between 0.9 and 0.999, which means it takes
		// between 6 and 600 of the 6000 hit points.
		Assert.InRange(m.myHPUIFill.fillAmount, 0.9f, 0.999f);
		// Up to 200 shots are allowed to get through the 6000 hit points.
		MobKit.ShootUntilDead(m, 200);
		Assert.Equal("0/6000", m.myHPUILabel.text);
		Engine.Run(1f);
		int items = 0;
		// Item cases are counted by name over every Transform in the scene, and the drop must
		// number one to three.
		foreach (Transform t in Object.FindObjectsOfType<Transform>()) if (t.name == "itemCaseD(Clone)") items++;
		Assert.InRange(items, 1, 3);
		// The model is deactivated first, and the whole object is removed afterwards.
		Assert.True(Engine.RunUntil(() => !m.myCharaModelTransform.gameObject.activeSelf, 3f));
		GameObject go = m.gameObject;
		Assert.True(Engine.RunUntil(() => go == null, 8f));
	}

	[Fact]
	public void EveryEightSecondsItVanishesAndComesBackBesideThePlayer()
	{
		shooterRoot player = MobKit.Boot();
		Mob_Scythe_Big m = Reaper(new Vector3(0f, 0f, 15f));
		float start = Time.time;
		Assert.True(Engine.RunUntil(() => m.isDistorted, 10f));
		// Starting 15 m away, it must first vanish between 7.5 and 9 s after the start.
		Assert.InRange(Time.time - start, 7.5f, 9f);
		// Within 2 s it must be under 1.3 m from the player, and within one more second it must be
		// visible again.
		Assert.True(Engine.RunUntil(() => Vector3.Distance(m.transform.position, player.transform.position) < 1.3f, 2f));
		Assert.True(Engine.RunUntil(() => !m.isDistorted, 1f));
	}

	[Fact]
	public void ShotDeadDuringItsSwingItNoLongerHitsThePlayer()
	{
		shooterRoot player = MobKit.Boot();
		Mob_Scythe_Big m = Reaper(new Vector3(0f, 0f, 6f));
		Assert.True(Engine.RunUntil(() => m.currentSolidAction == Mob.SolidAction.melee, 4f));
		// At 10000 per shot, above the 6000 maximum, a single shot kills it mid-swing; two seconds
		// later the player must still be untouched and at full health.
		MobKit.PlayerGun.damageMin = 10000f;
		MobKit.Shoot(m);
		Engine.Run(2f);
		Assert.Equal(0, player.ImHit);
		Assert.Equal(player.hitPointMax, player.hitPoint);
	}
}
