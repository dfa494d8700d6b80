/*
 * Tests Mob_Vampire as it closes in and claws the player, and as it fades while idle into a
 * see-through, unlockable state and back. MakeVampire gives it a transparent material named
 * see-through, so the fade can be recognised by the material name on its skinned mesh.
 */
using UnityEngine;
using Xunit;

public class Mob_VampireTests : GameTest
{
	static Mob_Vampire MakeVampire(Vector3 position)
	{
		Mob_Vampire vampire = MobKit.Make<Mob_Vampire>(position, typeof(Animator));
		vampire.myTransparentMaterial = new Material(Shader.Find("Transparent/Diffuse")) { name = "see-through" };
		return vampire;
	}

	[Fact]
	public void VampireSpotsThePlayerClosesInClawsHimAndCrumblesWhenShot()
	{
		shooterRoot player = MobKit.Boot(true);
		Mob_Vampire vampire = MobKit.Wake(MakeVampire(new Vector3(0f, 0f, 5f)));
		Assert.True(Engine.RunUntil(() => vampire.currentMobAIState == Mob.MobAIState.a1Alert, 2f));
		Assert.True(Engine.RunUntil(() => player.hitPoint < player.hitPointMax, 5f));
		Assert.Equal(Mob.MobAIState.a2InStay, vampire.currentMobAIState);
		for (int shots = 0; shots < 10 && !vampire.isDead; shots++) { MobKit.Shoot(vampire); Engine.Run(0.3f); }
		Assert.True(vampire.isDead);
		Assert.Equal(25, (int)player.experiencePoint);
		GameObject go = vampire.gameObject;
		Assert.True(Engine.RunUntil(() => go == null, 12f));
		Assert.Empty(MobKit.Faults());
	}

	[Fact]
	public void AnIdleVampireFadesOutOfSightAndCannotBeLockedThenShowsAgain()
	{
		MobKit.Boot(true);
		Mob_Vampire vampire = MakeVampire(new Vector3(0f, 0f, 8f));
		vampire.transform.rotation = Quaternion.identity;
		MobKit.Wake(vampire);
		Renderer skin = vampire.GetComponentInChildren<SkinnedMeshRenderer>();
		Assert.True(Engine.RunUntil(() => vampire.isDistorted, 2f));
		Assert.StartsWith("see-through", skin.sharedMaterial.name);
		// Alpha is compared to one decimal place, so any value under 0.05 passes.
		Assert.Equal(0f, skin.sharedMaterial.color.a, 1);
		Assert.False(vampire.myShootableObject.isLockable);
		// Within 6 s it shows again and becomes lockable; 1.1 s later its own myMaterial must be
		// back on the renderer.
		Assert.True(Engine.RunUntil(() => !vampire.isDistorted, 6f));
		Assert.True(vampire.myShootableObject.isLockable);
		Engine.Run(1.1f);
		Assert.Same(vampire.myMaterial, skin.sharedMaterial);
	}
}
