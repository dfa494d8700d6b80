/*
 * Runs the alien queen through a whole fight with the booted player, from knocking him down to
 * dying, dropping an item case and being removed.
 */
using UnityEngine;
using Xunit;

public class Mob_Alien_BigTests : GameTest
{
	[Fact]
	public void AlienQueenLandsChargesClawsThePlayerDownShrugsOffBlastsAndDiesDroppingItemCases()
	{
		shooterRoot player = MobKit.Boot(true);
		Mob_Alien_Big queen = MobKit.Make<Mob_Alien_Big>(new Vector3(0f, 0f, 6f), typeof(Animator));
		queen.egg0 = player.grenade_ob1;
		MobKit.Wake(queen);
		Engine.Step();
		Assert.Equal(1f, queen.myHPUIFill.fillAmount);
		Assert.True(Engine.RunUntil(() => player.hitPoint < player.hitPointMax, 6f));
		Assert.Equal("KnockDown", player.playingActionName);
		queen.StartHit(3000f, Mob.AttackType.explosion, Vector3.zero);
		// An explosion of 3000 leaves its hit points at the maximum.
		Assert.Equal(queen.hitPointMax, queen.hitPoint);
		MobKit.PlayerGun.damageMin = 3000f;
		// Each shot does 3000, fired one a frame, with at most 100 shots.
		for (int shots = 0; shots < 100 && queen.currentSolidAction != Mob.SolidAction.dead; shots++) { MobKit.Shoot(queen); Engine.Step(); }
		Assert.Equal(Mob.SolidAction.dead, queen.currentSolidAction);
		Assert.Equal(0f, queen.myHPUIFill.fillAmount);
		// The kill lifts the player to level 2.
		Assert.Equal(2, (int)player.theLevel);
		Assert.True(Engine.RunUntil(() => GameObject.Find("itemCaseD(Clone)") != null, 2f));
		GameObject go = queen.gameObject;
		Assert.True(Engine.RunUntil(() => go == null, 12f));
		Assert.Empty(MobKit.Faults());
	}
}
