/*
 * Tests both bat types with one builder. MakeBat attaches a wing renderer, two blade trails, a
 * blob shadow and a block effect, and assigns them to the same-named fields of whichever of
 * Mob_VampireBat or Mob_VampireBat2 it built; any other T gets the nodes without that wiring. The
 * first test checks the dash kick and the death; the second checks the bat clinging to the
 * player's first ragdoll bone, draining him, and letting go when he tumbles.
 */
using UnityEngine;
using Xunit;

// Mob_VampireBat (dash kick and spin) and Mob_VampireBat2 (clings to the player).
public class Mob_VampireBatTests : GameTest
{
	static T MakeBat<T>(Vector3 position) where T : Mob
	{
		T bat = MobKit.Make<T>(position, typeof(Animator));
		// The body is the model's existing Mesh child, while the wing is a new child.
		GameObject wing = MobKit.Node("Wing", bat.myCharaModelTransform, typeof(SkinnedMeshRenderer)), body = bat.myCharaModelTransform.Find("Mesh").gameObject;
		wing.renderer.material = new Material(Shader.Find("Diffuse"));
		MeleeWeaponTrail left = MobKit.Node("TrailL", bat.transform, typeof(MeleeWeaponTrail)).GetComponent<MeleeWeaponTrail>();
		MeleeWeaponTrail right = MobKit.Node("TrailR", bat.transform, typeof(MeleeWeaponTrail)).GetComponent<MeleeWeaponTrail>();
		MobKit.Node("BlobShadow", bat.transform);
		GameObject block = Engine.CreatePrefab("effect_block");
		// Each pattern match fills the fields only for its own class.
		if (bat is Mob_VampireBat one) { one.m_pWing_Obj = wing; one.m_pBody_Obj = body; one.m_pTile_L = left; one.m_pTile_R = right; one.m_pBlockEffect = block; }
		if (bat is Mob_VampireBat2 two) { two.m_pWing_Obj = wing; two.m_pBody_Obj = body; two.m_pTile_L = left; two.m_pTile_R = right; two.m_pBlockEffect = block; }
		return bat;
	}

	[Fact]
	public void BatTakesOffDashKicksThePlayerDownAndCrumblesWhenShot()
	{
		shooterRoot player = MobKit.Boot(true);
		Mob_VampireBat bat = MobKit.Wake(MakeBat<Mob_VampireBat>(new Vector3(0f, 0f, 5f)));
		Assert.True(Engine.RunUntil(() => player.hitPoint < player.hitPointMax, 4f));
		Assert.Equal("KnockDown", player.playingActionName);
		// A kick costs 40 to 61 and knocks the player down.
		Assert.InRange(player.hitPointMax - player.hitPoint, 40f, 61f);
		Assert.NotNull(GameObject.Find("effect_block(Clone)"));
		// After the kick the model hovers between 0.55 and 0.65 m high.
		Assert.InRange(bat.myCharaModelTransform.position.y, 0.55f, 0.65f);
		for (int shots = 0; shots < 10 && !bat.isDead; shots++) { MobKit.Shoot(bat); Engine.Run(0.3f); }
		Assert.True(bat.isDead);
		Assert.Equal(25, (int)player.experiencePoint);
		GameObject go = bat.gameObject;
		Assert.True(Engine.RunUntil(() => go == null, 12f));
		Assert.Empty(MobKit.Faults());
	}

	[Fact]
	public void Bat2ClingsToThePlayerDrainingHimUntilHeTumbles()
	{
		shooterRoot player = MobKit.Boot(true);
		Mob_VampireBat2 bat = MobKit.Wake(MakeBat<Mob_VampireBat2>(new Vector3(0f, 0f, 5f)));
		// Clinging is detected as the bat being parented to ragdollBones[0].
		Transform hips = player.mySBPC.myRagdollControl.ragdollBones[0].transform;
		Assert.True(Engine.RunUntil(() => bat.transform.parent == hips, 4f));
		// While it clings its shootable object is inactive.
		Assert.False(bat.myShootableObject.gameObject.activeSelf);
		Engine.Run(3.5f);
		Assert.True(player.BleedingCounter > 0f);
		// 3.5 s of clinging must drain 150 to 250 and leave the player bleeding.
		Assert.InRange(player.hitPointMax - player.hitPoint, 150f, 250f);
		// Setting isTumbleing makes it let go within one step: it is unparented and shootable
		// again.
		player.isTumbleing = true;
		Engine.Step();
		Assert.Null(bat.transform.parent);
		Assert.True(bat.myShootableObject.gameObject.activeSelf);
	}
}
