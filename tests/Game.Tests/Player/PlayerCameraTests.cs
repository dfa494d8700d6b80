/*
 * Checks the camera rig built with the player: CameraRoot, CameraPivot, CameraCenter, TiltX and
 * TiltY are found by name. Their positions and angles are read after the player's camera
 * coroutines or pivot calls have run for a set time. SimpleFollow is tested on its own with plain
 * objects.
 */
using UnityEngine;
using Xunit;

public class shooterRootCameraTests : GameTest
{
	static Transform Rig(string name) { return GameObject.Find(name).transform; }

	/// <summary>
	/// Read from Scene.Player on each use, so it follows whichever player is current.
	/// </summary>
	static Vector3 Chest { get { return Scene.Player.mySBPC.chestBoneTransform.position; } }

	[Fact]
	public void TheCameraRootTrailsThePlayersChestAsHeWalksAndCatchesUpWhenHeStops()
	{
		PlayerKit.Boot();
		Transform root = Rig("CameraRoot");
		Assert.True(Vector3.Distance(Chest, root.position) < 0.01f);
		InputState.SetKey(KeyCode.D, true);
		Engine.Run(1f);
		// Walking right, the root trails the chest by 0.5 to 1.5 along x; 2 s after stopping it is
		// within 0.05 of the chest and the chest sits mid-screen.
		Assert.InRange(Chest.x - root.position.x, 0.5f, 1.5f);
		InputState.SetKey(KeyCode.D, false);
		Engine.Run(2f);
		Assert.True(Vector3.Distance(Chest, root.position) < 0.05f);
		Assert.True(Camera.main.WorldToViewportPoint(Chest).x > 0.45f && Camera.main.WorldToViewportPoint(Chest).x < 0.55f);
	}

	[Fact]
	public void ABossPivotCentresTheViewBetweenThePlayerAndTheBossHoldsTheTiltUntilReset()
	{
		shooterRoot player = PlayerKit.Boot();
		Transform root = Rig("CameraRoot"), shootPivot = player.transform.Find("ShootPivot");
		Transform boss = new GameObject("BossBeast").transform;
		boss.position = new Vector3(0f, 0f, 20f);
		// The root settles 30% of the way from ShootPivot to the boss at z 20, about 6 along z,
		// with TiltX's tilt off.
		player.SetCameraPivotForBoss("BossBeast");
		Engine.Run(3f);
		Assert.True(Vector3.Distance(Vector3.Lerp(shootPivot.position, boss.position, 0.3f), root.position) < 0.05f);
		Assert.False(Rig("TiltX").GetComponent<CameraTilt>().enabled);
		// Ratio 0.5 moves the root halfway, and ResetCameraPivot returns it to the chest and turns
		// the tilt back on.
		player.SetCameraPivotRatio(0.5f);
		Engine.Run(3f);
		Assert.True(Vector3.Distance(Vector3.Lerp(shootPivot.position, boss.position, 0.5f), root.position) < 0.05f);
		player.ResetCameraPivot();
		Engine.Run(3f);
		Assert.True(Vector3.Distance(Chest, root.position) < 0.05f);
		Assert.True(Rig("TiltX").GetComponent<CameraTilt>().enabled);
	}

	[Fact]
	public void AShakeJoltsTheCameraOnlyForItsDurationThenItRestsWhereItWas()
	{
		shooterRoot player = PlayerKit.Boot();
		Transform tiltY = Rig("TiltY");
		player.StartCoroutine(player.ShakeScreen(1f, 0.3f));
		Engine.Step();
		// The jolt is 0.1 to 0.2 on the first frame, fades below 0.1 by 0.2 s, and is exactly zero
		// once the 0.3 s are over.
		Assert.InRange(tiltY.localPosition.magnitude, 0.1f, 0.2f);
		Engine.Run(0.2f);
		Assert.InRange(tiltY.localPosition.magnitude, 0.01f, 0.1f);
		Engine.Run(0.1f);
		Assert.Equal(Vector3.zero, tiltY.localPosition);
	}

	[Fact]
	public void AZoomEasesTheCameraTowardItsNewDistanceForItsDurationAndAResetTakesItBack()
	{
		shooterRoot player = PlayerKit.Boot();
		Transform center = Rig("CameraCenter");
		// The centre eases from -12 toward -6 over 1 s, reaching -10 to -8 at 0.5 s; when the time
		// is up it stops where it got to, between -7.2 and -6.5.
		player.StartCoroutine(player.ZoomCameraSimple(-6f, 2f, 1f));
		Engine.Run(0.5f);
		Assert.InRange(center.localPosition.z, -10f, -8f);
		Engine.Run(0.6f);
		Assert.InRange(center.localPosition.z, -7.2f, -6.5f);
		float stopped = center.localPosition.z;
		Engine.Run(0.5f);
		Assert.Equal(stopped, center.localPosition.z);
		// ResetCameraPivot puts the centre back to -12 at once.
		player.ResetCameraPivot();
		Assert.Equal(-12f, center.localPosition.z);
	}

	[Fact]
	public void ARotationTurnsTheViewEvenlyAroundTheUpAndTheComeBackReturnsIt()
	{
		shooterRoot player = PlayerKit.Boot();
		Transform pivot = Rig("CameraPivot");
		// The turn is even over its second, 45 halfway, with RotatingCamera set meanwhile, and the
		// pivot keeps its 55 pitch.
		player.StartCoroutine(player.RotateCameraPivotY(90f, 1f));
		Engine.Run(0.5f);
		Assert.True(player.RotatingCamera);
		Assert.Equal(45f, pivot.eulerAngles.y, 0);
		Engine.Run(0.6f);
		Assert.False(player.RotatingCamera);
		Assert.Equal(90f, pivot.eulerAngles.y, 1);
		Assert.Equal(55f, pivot.eulerAngles.x, 1);
		// With true, the pivot turns 30 the other way and comes back: 60 at 0.5 s, and 90 again by
		// 1.1 s.
		player.StartCoroutine(player.RotateCameraPivot2(-30f, 0.5f, true));
		Engine.Run(0.5f);
		Assert.Equal(60f, pivot.eulerAngles.y, 0);
		Engine.Run(0.6f);
		Assert.Equal(90f, pivot.eulerAngles.y, 1);
	}
}

public class SimpleFollowTests : GameTest
{
	[Fact]
	public void WithoutSmoothingItSnapsOnTargetPlusOffsetWaitsForATargetAndLetsGoOfADestroyedOne()
	{
		Transform target = new GameObject("Target").transform;
		target.position = new Vector3(1f, 2f, 3f);
		SimpleFollow follow = Make<SimpleFollow>("Follower");
		SimpleFollow waiting = Make<SimpleFollow>("Waiting", Vector3.one);
		follow.theTarget = target;
		follow.offset = Vector3.up;
		// Each step the follower sits on the target plus the offset, so (1, 2, 3) plus up gives
		// (1, 3, 3).
		Engine.Step();
		Assert.Equal(new Vector3(1f, 3f, 3f), follow.transform.position);
		target.position = new Vector3(5f, 0f, 0f);
		Engine.Step();
		Assert.Equal(new Vector3(5f, 1f, 0f), follow.transform.position);
		// Once the target is destroyed the follower disables itself where it was, while one
		// without a target stays enabled and unmoved.
		Object.Destroy(target.gameObject);
		Engine.Run(0.1f);
		Assert.False(follow.enabled);
		Assert.Equal(new Vector3(5f, 1f, 0f), follow.transform.position);
		Assert.True(waiting.enabled);
		Assert.Equal(Vector3.one, waiting.transform.position);
	}
}
