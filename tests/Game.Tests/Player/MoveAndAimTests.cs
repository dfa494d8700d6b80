/*
 * Checks how input becomes player movement and aim: keys and pad axes walk and turn the player,
 * and the mouse and touches latch apL and apR on screen points. The touch sticks, the aim points
 * and the pad-icon components are tested on their own. Each test sets InputState, runs frames and
 * reads positions, flags and aim positions back from the player.
 */
using UnityEngine;
using Xunit;

public class shooterRootMoveTests : GameTest
{
	[Fact]
	public void KeysWalkThePlayerAndTurnHimToTheWayUntilTheControlsAreTaken()
	{
		shooterRoot player = PlayerKit.Boot();
		InputState.SetKey(KeyCode.D, true);
		Engine.Run(2f);
		// At about 3 a second, 2 s of D put the player 5 to 7 along +x, facing yaw 90.
		Assert.InRange(player.transform.position.x, 5f, 7f);
		Assert.Equal(0f, player.transform.position.z, 1);
		Assert.Equal(90f, player.transform.eulerAngles.y, 0);
		// With the controls taken he may coast for up to 0.5 s, then stays put although D is still
		// held.
		player.isInputable = false;
		Engine.Run(0.5f);
		Vector3 held = player.transform.position;
		Engine.Run(1f);
		Assert.True(Vector3.Distance(held, player.transform.position) < 0.01f);
	}

	[Fact]
	public void PadSticksWalkAndAimAndShowThePadIconsUntilAKeyIsPressed()
	{
		shooterRoot player = PlayerKit.Boot();
		GameObject padIcons = player.panel__Play.transform.Find("PadIcons").gameObject;
		// Axis 2 at -1 walks toward -z and switches to controller mode with the pad icons shown.
		InputState.SetAxis("Joy1 Axis 2", -1f);
		Engine.Run(1f);
		Assert.True(player.transform.position.z < -2f);
		Assert.True(player.usingController && padIcons.activeSelf);
		InputState.SetAxis("Joy1 Axis 2", 0f);
		// Axis 4 at 1 puts both hands in pad aiming, with the right aim more than 4 past the
		// player along +x.
		InputState.SetAxis("Joy1 Axis 4", 1f);
		Engine.Run(0.5f);
		Assert.True(player.apL.isPading && player.apR.isPading);
		Assert.True(player.apR.aimPosition.x > player.transform.position.x + 4f);
		InputState.SetAxis("Joy1 Axis 4", 0f);
		// A single key press ends controller mode and hides the icons on the next frame.
		InputState.SetKey(KeyCode.Q, true);
		Engine.Step();
		Assert.False(player.usingController || padIcons.activeSelf);
	}

	[Fact]
	public void MouseButtonLatchesBothHandsOnThePointedSpotAndTheGunsRestAfterLettingGo()
	{
		shooterRoot player = PlayerKit.Boot();
		Vector3 spot = new Vector3(3f, 1.2f, 5f);
		PlayerKit.PointAt(spot);
		// Holding button 0 over the spot latches both hands within 0.05 of it and turns shoot mode
		// on.
		InputState.SetMouseButton(0, true);
		Engine.Run(0.3f);
		Assert.True(player.apL.isLatching && player.apR.isLatching && player.isShootMode);
		Assert.True(Vector3.Distance(spot, player.apL.aimPosition) < 0.05f);
		Assert.True(Vector3.Distance(spot, player.apR.aimPosition) < 0.05f);
		InputState.SetMouseButton(0, false);
		// The latches drop within 2 s of letting go, but shoot mode stays until between 2 and 2.5
		// s.
		Engine.Run(2f);
		Assert.False(player.apL.isLatching || player.apR.isLatching);
		Assert.True(player.isShootMode);
		Engine.Run(0.5f);
		Assert.False(player.isShootMode);
	}

	[Fact]
	public void OnMobileFingersInThePlayAreaLatchOneHandEachAndAButtonTumbles()
	{
		PlayerKit.OnMobile(() =>
		{
			shooterRoot player = PlayerKit.Boot();
			Vector3 left = new Vector3(-3f, 1.2f, 4f), right = new Vector3(3f, 1.2f, 4f);
			Engine.Run(1f);
			// Finger 0 goes over the left spot and finger 1 over the right, and each latches the
			// hand on its own side.
			InputState.SetTouches(PlayerKit.Finger(0, left, TouchPhase.Began), PlayerKit.Finger(1, right, TouchPhase.Began));
			Engine.Step();
			InputState.SetTouches(PlayerKit.Finger(0, left, TouchPhase.Stationary), PlayerKit.Finger(1, right, TouchPhase.Stationary));
			Engine.Run(0.5f);
			Assert.True(Vector3.Distance(left, player.apL.aimPosition) < 0.05f);
			Assert.True(Vector3.Distance(right, player.apR.aimPosition) < 0.05f);
			// Lifting finger 0 frees apL only.
			InputState.SetTouches(PlayerKit.Finger(0, left, TouchPhase.Ended), PlayerKit.Finger(1, right, TouchPhase.Stationary));
			Engine.Step();
			Assert.False(player.apL.isLatching);
			Assert.True(player.apR.isLatching);
			// A new finger at screen (1250, 400), on a button rather than the play area, starts a
			// tumble.
			InputState.SetTouches(new Touch { fingerId = 2, position = new Vector2(1250f, 400f), phase = TouchPhase.Began });
			Engine.Step();
			Assert.True(player.isTumbleing);
		});
	}
}

public class joystickCSTests : GameTest
{
	[Fact]
	public void AFingerOnEachStickWalksAndAimsThePlayerAtOnceAndLettingGoStopsHim()
	{
		PlayerKit.OnMobile(() =>
		{
			shooterRoot player = PlayerKit.Boot();
			joystickCS stick = Make<joystickCS>("joyL");
			Make<joystickCS>("joyR");
			Engine.Step();
			// Touches at x 250 and 1030 on the same row put the sticks at 0.79 and -0.79 along x,
			// with no exception logged from the two sticks handling them in one frame.
			InputState.SetTouches(new Touch { fingerId = 0, position = new Vector2(250f, 143f), phase = TouchPhase.Began },
				new Touch { fingerId = 1, position = new Vector2(1030f, 143f), phase = TouchPhase.Began });
			Engine.Step();
			Assert.DoesNotContain(Engine.log, l => l.Contains("Exception"));
			Assert.Equal(0.79f, player.joyLposition.x, 2);
			Assert.Equal(-0.79f, player.joyRposition.x, 2);
			// Holding finger 0 alone keeps joyL where it was and walks the player more than 1.5
			// along +x in a second.
			InputState.SetTouches(new Touch { fingerId = 0, position = new Vector2(250f, 143f), phase = TouchPhase.Stationary });
			Engine.Run(1f);
			Assert.Equal(0.79f, player.joyLposition.x, 2);
			Assert.Equal(0f, player.joyLposition.y, 1);
			Assert.True(player.transform.position.x > 1.5f);
			// With no touches the stick returns to zero and the player stops within 0.5 s.
			InputState.SetTouches();
			Engine.Run(0.5f);
			Vector3 stopped = player.transform.position;
			Engine.Run(0.5f);
			Assert.Equal(Vector2.zero, stick.position);
			Assert.True(Vector3.Distance(stopped, player.transform.position) < 0.01f);
		});
	}
}

public class AimPointTests : GameTest
{
	[Fact]
	public void AFreeHandFollowsTheOtherHandsAimALockedHandTheTargetAndTheHeadLooksBetween()
	{
		shooterRoot player = PlayerKit.Boot();
		Vector3 spot = new Vector3(-4f, 1.2f, 6f);
		// With apL latched and apR free, the free hand takes apL's aim as its own.
		player.apL.isLatching = true;
		player.apL.latchingPosition = spot;
		Engine.Run(0.2f);
		Assert.Equal(spot, player.apL.aimPosition);
		Assert.Equal(spot, player.apR.aimPosition);
		ShootableObject target = PlayerKit.Body("Target", new Vector3(5f, 1f, 5f), new GameObject("Dummy"));
		target.offset_myShotPoint = Vector3.up * 0.5f;
		// Locked on the target, apR aims at its shot point 0.5 above it; the head looks between
		// the hands, toward about (0.5, 5.5) in x and z, so its direction has an x near 0.09 and a
		// z over 0.9.
		player.apR.lockedTarget = target;
		Engine.Run(0.2f);
		Assert.Equal(target.MyShotPoint(), player.apR.aimPosition);
		Vector3 head = player.apH.aimDirection;
		Assert.InRange(head.x, -0.15f, 0.15f);
		Assert.True(head.z > 0.9f);
	}

	[Fact]
	public void AHandAtRestAimsAtItsOffsetFromThePlayer()
	{
		shooterRoot player = PlayerKit.Boot();
		// At rest apL aims at the player's position plus the offset turned by his facing: at yaw
		// 90, (-1, 1, 2) turns into (2, 1, 1), so from (2, 0, 0) the aim is (4, 1, 1).
		player.apL.actingPositionOffset = new Vector3(-1f, 1f, 2f);
		player.SetMyTransform(new Vector3(2f, 0f, 0f), 90f);
		Engine.Run(0.5f);
		Assert.False(player.isShootMode);
		Assert.True(Vector3.Distance(new Vector3(4f, 1f, 1f), player.apL.aimPosition) < 0.01f);
	}
}

public class IfGamePadEnableTests : GameTest
{
	[Fact]
	public void TheSpriteIsShownOnlyWhileAPadIsUsedCheckedEveryTwoSeconds()
	{
		PlayerKit.Boot();
		UISprite sprite = Make<UISprite>("PadIcon");
		sprite.gameObject.AddComponent<IfGamePadEnable>();
		Engine.Step();
		// The component checks only every two seconds: the sprite turned on by hand stays on at
		// 1.5 s and is hidden by 2.1 s while no pad is used, and after an axis moves it is shown
		// again at a later check.
		sprite.enabled = true;
		Engine.Run(1.5f);
		Assert.True(sprite.enabled);
		Engine.Run(0.6f);
		Assert.False(sprite.enabled);
		InputState.SetAxis("Joy1 Axis 1", 1f);
		Engine.Run(2f);
		sprite.enabled = false;
		Engine.Run(2f);
		Assert.True(sprite.enabled);
	}

	[Fact]
	public void TheQuadStaysHiddenUntilAPadIsUsed()
	{
		PlayerKit.Boot();
		MeshRenderer quad = Make<MeshRenderer>("PadQuad");
		quad.gameObject.AddComponent<IfGamePadEnableQuad>();
		// The quad stays hidden at the checks while no pad is used and is shown within 2.1 s of a
		// pad button.
		Engine.Run(3f);
		Assert.False(quad.enabled);
		InputState.SetKey(KeyCode.JoystickButton0, true);
		Engine.Run(2.1f);
		Assert.True(quad.enabled);
	}
}
