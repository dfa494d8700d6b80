/*
 * Follows the boss Mob_Vampire_Big through one fight: a quiet opening, cloaking, reappearing
 * within 1.4 m of the player to knock him down, and dying under 3000-damage shots, after which the
 * player has gained a level.
 */
using UnityEngine;
using Xunit;

public class Mob_Vampire_BigTests : GameTest
{
	[Fact]
	public void VampireLordCloaksAppearsBesideThePlayerStrikesHimDownAndCrumblesWhenShot()
	{
		shooterRoot player = MobKit.Boot(true);
		Mob_Vampire_Big lord = MobKit.Make<Mob_Vampire_Big>(new Vector3(0f, 0f, 10f), typeof(Animator));
		lord.myTransparentMaterial = new Material(Shader.Find("Transparent/Diffuse")) { name = "see-through" };
		lord.m_pFrame = MobKit.Node("Flame", lord.transform, typeof(JHAlienFlame)).GetComponent<JHAlienFlame>();
		MobKit.Node("BlobShadow", lord.transform);
		MobKit.Wake(lord);
		Engine.Step();
		Assert.Equal(1f, lord.myHPUIFill.fillAmount);
		// For the first 7.5 s after waking it must not touch the player.
		Engine.Run(7.5f);
		Assert.Equal(player.hitPointMax, player.hitPoint);
		Assert.True(Engine.RunUntil(() => lord.isDistorted, 2f));
		Assert.False(lord.myShootableObject.isLockable);
		Assert.True(Engine.RunUntil(() => player.hitPoint < player.hitPointMax, 3f));
		Assert.Equal("KnockDown", player.playingActionName);
		Assert.InRange(Vector3.Distance(lord.transform.position, player.transform.position), 1f, 1.4f);
		MobKit.PlayerGun.damageMin = 3000f;
		// The loop ends on isDead or on the dead action, whichever comes first, and is capped at
		// 100 shots.
		for (int shots = 0; shots < 100 && !lord.isDead && lord.currentSolidAction != Mob.SolidAction.dead; shots++) { MobKit.Shoot(lord); Engine.Step(); }
		Assert.Equal(Mob.SolidAction.dead, lord.currentSolidAction);
		Assert.Equal(0f, lord.myHPUIFill.fillAmount);
		// The kill raises theLevel to 2 and leaves experiencePoint at 0.
		Assert.Equal(2, (int)player.theLevel);
		Assert.Equal(0, (int)player.experiencePoint);
		GameObject go = lord.gameObject;
		Assert.True(Engine.RunUntil(() => go == null, 12f));
		Assert.Empty(MobKit.Faults());
	}
}
