/*
 * Drives the player's damage through shooterRoot's hit, knock and debuff calls, and checks the
 * results the game shows: hit points on the HUD, the action playing, position, ragdoll bones and
 * the game-over menu. Each test boots its own player with PlayerKit.Boot. It then changes state
 * directly or through StartHit and the debuff starters, and advances time with Engine.Run. The
 * timed parts (flinch, regeneration, burn ticks, menu delay) are checked just before and just
 * after they are due.
 */
using UnityEngine;
using Xunit;

// P4: the player takes hits (shooterRoot.Damage): hit points after armour on the HUD, hit reactions, pushes, debuffs,
// death with the ragdoll, the game-over menu, continue and despair.
public class DamageTests : GameTest
{
	/// <summary>
	/// The HUD group holding the hit-point label and fill sprite, found by path under panel__Play
	/// on each call.
	/// </summary>
	static Transform HpSet(shooterRoot player) { return player.panel__Play.transform.Find("UISet_Player/Top"); }

	[Fact]
	public void AShotCostsHitPointsAfterArmourShowsOnTheHudFlinchesAndHealsBackLater()
	{
		shooterRoot player = PlayerKit.Boot();
		// With Armor 10 every hit in these tests costs half its amount, so the 200 below takes
		// 100.
		player.Armor = 10;
		float max = player.hitPointMax, hurt = max - 100f;
		// StartHit returns true when the hit lands; a type-1 hit with a 0 threshold only flinches,
		// playing HitNormal.
		Assert.True(player.StartHit(player.transform.position + Vector3.forward * 5f, 1, 0f, 200f));
		Assert.Equal(hurt, (float)player.hitPoint);
		// The label is hitPoint/hitPointMax as plain float strings, and the fill is their ratio.
		Assert.Equal(hurt + "/" + max, HpSet(player).Find("Label_hitPoint").GetComponent<UILabel>().text);
		Assert.Equal(hurt / max, HpSet(player).Find("SpriteFill").GetComponent<UISprite>().fillAmount, 3);
		Assert.Equal("HitNormal", player.playingActionName);
		Engine.Run(0.4f);
		Assert.Equal("", player.playingActionName);
		// No regeneration comes in the first 2.8 s after the hit, and by 4.0 s between 5 and 15
		// points have come back.
		Engine.Run(2.4f);
		Assert.Equal(hurt, (float)player.hitPoint);
		Engine.Run(1.2f);
		Assert.InRange((float)player.hitPoint, hurt + 5f, hurt + 15f);
	}

	[Fact]
	public void ABlowKnocksDownOnlyFromItsThresholdAfterArmourAndTheDownedPlayerTakesNoMoreHits()
	{
		shooterRoot player = PlayerKit.Boot();
		player.Armor = 10;
		Engine.Run(0.5f);
		Vector3 start = player.transform.position;
		// The third argument is compared with the damage after armour: 150 becomes 75, under 100,
		// so this is only a knock-back, pushing 0.8 to 1.3 away from the hit point ahead at +z.
		player.StartHit(start + Vector3.forward * 3f, 2, 100f, 150f);
		Assert.Equal("HitKnockBack", player.playingActionName);
		Engine.Run(0.5f);
		Assert.InRange(start.z - player.transform.position.z, 0.8f, 1.3f);
		Assert.Equal("", player.playingActionName);

		start = player.transform.position;
		// 250 becomes 125, at or over 100, so the player is knocked down and cannot shoot.
		player.StartHit(start + Vector3.forward * 3f, 2, 100f, 250f);
		Assert.Equal("KnockDown", player.playingActionName);
		Assert.True(player.isShootDisabledB);
		// While the player is down, StartHit returns false and takes nothing, so the hit points
		// show only the 75 and 125 lost.
		Assert.False(player.StartHit(start, 1, 0f, 500f));
		Assert.Equal((float)player.hitPointMax - 75f - 125f, (float)player.hitPoint, 2);
		Engine.Run(1f);
		// The knock-down pushes 1.2 to 1.6 back and leaves the player facing the hit; shooting
		// comes back when the action ends, within a further second.
		Assert.InRange(start.z - player.transform.position.z, 1.2f, 1.6f);
		Assert.True(Vector3.Angle(player.transform.forward, Vector3.forward) < 1f);
		Assert.True(Engine.RunUntil(() => player.playingActionName == "", 1f));
		Assert.False(player.isShootDisabledB);
	}

	[Fact]
	public void KnockBackPushesAwayAndKnockUpThrowsThePlayerUpUntilHeLandsAgain()
	{
		shooterRoot player = PlayerKit.Boot();
		Engine.Run(0.5f);
		Vector3 start = player.transform.position;
		// A push of 2 from a point on his left and a throw upward at the same time: the peak must
		// be 2 to 3.5 above the start and the push must end 2.6 to 3.3 along +x.
		player.StartKnockBack(start + Vector3.left, 2f);
		player.KnockUp(1f);
		float top = start.y;
		// The condition never returns true, so RunUntil runs the full 3 s while recording the
		// highest y; by then he must be grounded at the start height.
		Engine.RunUntil(() => { top = Mathf.Max(top, player.transform.position.y); return false; }, 3f);
		Assert.InRange(top - start.y, 2f, 3.5f);
		Assert.InRange(player.transform.position.x - start.x, 2.6f, 3.3f);
		Assert.Equal(start.y, player.transform.position.y, 1);
		Assert.True(player.GetComponent<CharacterController>().isGrounded);
	}

	[Fact]
	public void FlameBurnsForThreeSecondsAfterTheLastTouchAndBleedingWoundsAddUpToTenSeconds()
	{
		shooterRoot player = PlayerKit.Boot();
		player.StartDebuffFlame(0);
		Engine.Run(1.05f);
		// The second touch at 1.05 s restarts the three seconds, so the burn runs to about 4.05 s:
		// 120 is lost by 3.95 s, 140 after the last tick, and the flame damage is 0 again.
		player.StartDebuffFlame(1);
		Engine.Run(2.9f);
		Assert.Equal((float)player.hitPointMax - 20f - 100f, (float)player.hitPoint, 2);
		Engine.Run(0.2f);
		Assert.Equal((float)player.hitPointMax - 20f - 120f, (float)player.hitPoint, 2);
		Assert.Equal(0f, player.debuffFlameDamage);

		player.hitPoint = player.hitPointMax;
		// Three wounds together give at most ten seconds: 90 is lost at 9.9 s, and 100, no more,
		// at 11.9 s.
		for (int i = 0; i < 3; i++) player.StartDebuffBleeding();
		Engine.Run(9.9f);
		Assert.Equal((float)player.hitPointMax - 90f, (float)player.hitPoint, 2);
		Engine.Run(2f);
		Assert.Equal((float)player.hitPointMax - 100f, (float)player.hitPoint, 2);
	}

	[Fact]
	public void ADebuffThatTakesTheLastHitPointsKills()
	{
		shooterRoot player = PlayerKit.Boot();
		// With 15 left and bleeding at 10 a second, 5 remain after the first tick and the tick at
		// 2 s kills, which also clears the bleeding counter.
		player.hitPoint = 15f;
		player.StartDebuffBleeding();
		Engine.Run(1.9f);
		Assert.False(player.isDead);
		Engine.Run(0.2f);
		Assert.True(player.isDead);
		Assert.Equal(0f, player.BleedingCounter);
	}

	[Fact]
	public void ParalysisTurnsTheMoveKeysAroundAndANamedDebuffSlowsWithItsEffectOn()
	{
		shooterRoot player = PlayerKit.Boot();
		// StartDebuff looks up its effect by name among the player's children, so an inactive
		// child with that name stands ready.
		var electric = new GameObject("effect_debuffElectric");
		electric.transform.parent = player.transform;
		electric.SetActive(false);
		Engine.Run(0.5f);
		// During the paralysis second, D walks the player toward -x; once it has passed, D walks
		// him toward +x again.
		player.StartDebuffParalyze(1f);
		InputState.SetKey(KeyCode.D, true);
		float x = player.transform.position.x;
		Engine.Run(0.6f);
		Assert.True(player.transform.position.x < x - 0.5f);
		Engine.Run(0.6f);
		x = player.transform.position.x;
		Engine.Run(0.3f);
		Assert.True(player.transform.position.x > x + 0.3f);

		float speed = player.moveSpeed;
		// While the named debuff lasts, the effect object is active and the move speed is 0.6
		// times normal; the effect is off by 1.5 s and the speed is back by 2 s.
		player.StartDebuff("effect_debuffElectric", 1.4f);
		Assert.True(electric.activeSelf);
		Engine.Run(0.5f);
		Assert.Equal(speed * 0.6f, (float)player.moveSpeed, 2);
		Engine.Run(1f);
		Assert.False(electric.activeSelf);
		Engine.Run(0.5f);
		Assert.Equal(speed, (float)player.moveSpeed, 2);
	}

	[Fact]
	public void DeathDropsTheRagdollShowsTheGameOverMenuAndAContinueRevivesOnlyAsOftenAsAllowed()
	{
		shooterRoot player = PlayerKit.Boot();
		// 5000 kills at once: the label reads 0/max, the ragdoll bones stop being kinematic, the
		// animator is off and further hits are refused.
		player.StartHit(player.transform.position + Vector3.forward, 1, 0f, 5000f);
		Assert.True(player.isDead);
		Assert.Equal("0/" + (float)player.hitPointMax, HpSet(player).Find("Label_hitPoint").GetComponent<UILabel>().text);
		Rigidbody[] bones = player.mySBPC.myRagdollControl.ragdollBones;
		Assert.All(bones, b => Assert.False(b.isKinematic));
		Assert.False(player.mySBPC.myAnimator.enabled);
		Assert.False(player.StartHit(player.transform.position, 1, 0f, 10f));
		NGUIPanel menu = player.panel_GameOverMenu;
		// The game-over menu appears between 2.9 and 3.1 s after death, with wigets[2] and
		// wigets[3] shown.
		Engine.Run(2.9f);
		Assert.False(menu.gameObject.activeSelf);
		Engine.Run(0.2f);
		Assert.True(menu.gameObject.activeSelf && menu.wigets[2].activeSelf && menu.wigets[3].activeSelf);

		// A continue restores full hit points, hides the menu and hands the body back to the
		// animator.
		player.GameOverContinue();
		Assert.False(player.isDead);
		Assert.Equal((float)player.hitPointMax, (float)player.hitPoint);
		Assert.False(menu.gameObject.activeSelf);
		Assert.All(bones, b => Assert.True(b.isKinematic));
		Assert.True(player.mySBPC.myAnimator.enabled);

		// A type-0 hit of 0 still kills here; with the allowed continue used, wigets[2] stays
		// hidden and GameOverContinue leaves the player dead.
		player.StartHit(Vector3.zero, 0, 0f, 0f);
		Engine.Run(3.1f);
		Assert.False(menu.wigets[2].activeSelf);
		player.GameOverContinue();
		Assert.True(player.isDead);

		string loaded = null;
		// GameOverRetry loads PlayRoom on the next step, which revives the player and shows
		// wigets[2] again.
		Engine.LevelLoaded += level => loaded = level;
		player.GameOverRetry();
		Engine.Step();
		Assert.Equal("PlayRoom", loaded);
		Assert.False(player.isDead);
		Assert.True(menu.wigets[2].activeSelf);
	}

	[Fact]
	public void TheBodyDiesOnTheGroundAndAfterAContinueStandsWithThePlayerAndTheCameraRoot()
	{
		shooterRoot player = PlayerKit.Boot();
		// Dead, the chest bone lies 0 to 1 above the ground with the CameraRoot on it; 2 s after a
		// continue it is back 1.3 above the player's position with the root still on it.
		Transform chest = player.mySBPC.chestBoneTransform, root = GameObject.Find("CameraRoot").transform;
		player.StartHit(player.transform.position + Vector3.forward, 1, 0f, 5000f);
		Engine.Run(3.5f);
		Assert.True(player.panel_GameOverMenu.gameObject.activeSelf);
		Assert.InRange(chest.position.y, 0f, 1f);
		Assert.True(Vector3.Distance(chest.position, root.position) < 0.1f);
		player.GameOverContinue();
		Engine.Run(2f);
		Assert.Equal(player.transform.position + Vector3.up * 1.3f, chest.position);
		Assert.True(Vector3.Distance(chest.position, root.position) < 0.05f);
	}

	[Fact]
	public void DespairEndsTheMissionWithNoContinueAndTheTitleGivesItBack()
	{
		shooterRoot player = PlayerKit.Boot();
		// Despair takes the controls and hides wigets[2] at once, and opens the menu only after
		// about 1.9 s; a continue does nothing there, and GameOverTitle loads Stage0 and gives
		// both back.
		player.StartCoroutine(player.Despair());
		NGUIPanel menu = player.panel_GameOverMenu;
		Assert.False(player.isInputable);
		Assert.False(menu.wigets[2].activeSelf);
		Assert.True(Engine.RunUntil(() => menu.gameObject.activeSelf, 2.1f));
		Assert.True(Time.time > 1.9f);
		player.GameOverContinue();
		Assert.True(menu.gameObject.activeSelf);
		player.GameOverTitle();
		Engine.Step();
		Assert.Equal("Stage0", Application.loadedLevelName);
		Assert.True(menu.wigets[2].activeSelf && player.isInputable);
	}
}
