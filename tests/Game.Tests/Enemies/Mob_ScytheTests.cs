/*
 * Checks Mob_Scythe, a melee mob that waits distorted and unlockable, then shows itself, closes in
 * and swings once the player comes near. Scythe links the Mob_ActionEvent on the model back to the
 * mob, so that a sent Melee message reaches it. ScytheSwinging reuses that set-up to bring the mob
 * into its melee action for tests that need a swing already under way.
 */
using UnityEngine;
using Xunit;

public class Mob_ScytheTests : GameTest
{
	static Mob_Scythe Scythe(Vector3 position)
	{
		Mob_Scythe m = MobKit.Make<Mob_Scythe>(position, typeof(Animator), typeof(Mob_ActionEvent));
		m.myCharaModelTransform.GetComponent<Mob_ActionEvent>().myMob = m;
		m.myTransparentMaterial = MobKit.Mat("ghost");
		return MobKit.Wake(m);
	}

	// the reaper waits unseen 9 m before the player, who then steps up to 5 m of it; it comes to swing at him
	static Mob_Scythe ScytheSwinging(shooterRoot player)
	{
		Mob_Scythe m = Scythe(new Vector3(0f, 0f, 9f));
		Assert.True(Engine.RunUntil(() => m.isDistorted, 3f));
		player.SetMyTransform(new Vector3(0f, 0f, 4f), 0f);
		Assert.True(Engine.RunUntil(() => m.currentSolidAction == Mob.SolidAction.melee, 6f));
		return m;
	}

	[Fact]
	public void IdleItFadesUnseenSeeingThePlayerItShowsClosesInAndReapsThenShotItFades()
	{
		shooterRoot player = MobKit.Boot();
		Mob_Scythe m = Scythe(new Vector3(0f, 0f, 9f));
		Assert.True(Engine.RunUntil(() => m.isDistorted, 3f));
		Material skin = m.GetComponentInChildren<SkinnedMeshRenderer>().material;
		Assert.StartsWith("ghost", skin.name);
		// An alpha of at most 0.01 shows that the ghost material has fully faded.
		Assert.InRange(skin.color.a, 0f, 0.01f);
		Assert.False(m.myShootableObject.isLockable);

		player.SetMyTransform(new Vector3(0f, 0f, 4f), 0f);
		Assert.True(Engine.RunUntil(() => m.currentMobAIState == Mob.MobAIState.a2OutToIn, 3f));
		Engine.Run(1f);
		Assert.False(m.isDistorted);
		Assert.True(m.myShootableObject.isLockable);
		Assert.True(Engine.RunUntil(() => m.currentSolidAction == Mob.SolidAction.melee, 3f));
		// Melee begins with the mob 1 to 1.5 m from the player: it has closed in from 9 m to the
		// player, who now stands at 4 m.
		Assert.InRange(Vector3.Distance(m.transform.position, player.transform.position), 1f, 1.5f);
		m.myCharaModelTransform.SendMessage("Melee");	// the swing's hit frame (an animation event)
		Assert.True(Engine.RunUntil(() => player.ImHit > 0, 0.1f));
		// Damage is measured from hitPointMax, so one swing must cost between 90 and 110.
		Assert.InRange((float)player.hitPointMax - (float)player.hitPoint, 90f, 110f);

		MobKit.ShootUntilDead(m);
		GameObject go = m.gameObject;
		Assert.True(Engine.RunUntil(() => go == null, 11f));
	}

	[Fact]
	public void WithoutItsHitFrameTheSwingLandsAfterFiveSeconds()
	{
		shooterRoot player = MobKit.Boot();
		ScytheSwinging(player);
		// No Melee message is sent here, so the hit must come without the animation event, about 5
		// s (4.9 to 5.1) after melee began.
		float swing = Time.time;
		Assert.True(Engine.RunUntil(() => player.ImHit > 0, 6f));
		Assert.InRange(Time.time - swing, 4.9f, 5.1f);
	}
}
