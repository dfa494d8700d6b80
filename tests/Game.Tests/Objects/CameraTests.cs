/*
 * Checks camera helpers driven by input or by a target. CameraTilt turns a pivot and its first
 * child from device acceleration, CameraZoomIn narrows a camera's field of view, and padDirecting
 * rotates an on-screen arrow with a target's heading. Tests set InputState.acceleration and let
 * the component read it. Angles are read through Mathf.DeltaAngle so that 350° reads as -10°.
 */
using UnityEngine;
using Xunit;

public class CameraTiltTests : GameTest
{
	/// <summary>
	/// The camera is added as child 0, whose yaw the tests read. One step runs start-up.
	/// </summary>
	static CameraTilt MakeTilt()
	{
		CameraTilt tilt = Make<CameraTilt>("CameraPivot");
		new GameObject("Camera").transform.parent = tilt.transform;
		Engine.Step();
		return tilt;
	}

	[Fact]
	public void TiltingTheDeviceTurnsThePivotAndCameraCappedAtSixTenths()
	{
		CameraTilt tilt = MakeTilt();
		InputState.acceleration = new Vector3(1f, -0.1f, 0f);
		Engine.Run(1f);
		// An x of 1 is capped at 0.6 and gives 30° of child yaw, and a y of -0.1 gives -5° of
		// pivot pitch. Both match 50° per unit.
		Assert.Equal(30f, Mathf.DeltaAngle(0f, tilt.transform.GetChild(0).localEulerAngles.y), 0);
		Assert.Equal(-5f, Mathf.DeltaAngle(0f, tilt.transform.localEulerAngles.x), 0);
	}

	[Fact]
	public void ResetASecondLevelsTheCameraAndTakesTheHeldTiltAsNeutral()
	{
		CameraTilt tilt = MakeTilt();
		InputState.acceleration = new Vector3(0.2f, 0f, 0f);
		Engine.Run(1f);
		Assert.Equal(10f, Mathf.DeltaAngle(0f, tilt.transform.GetChild(0).localEulerAngles.y), 0);
		// The reset levels the camera and takes the held 0.2 as neutral, so the yaw goes back to 0
		// under the same input.
		tilt.StartResetASecond();
		Engine.Run(1.5f);
		Assert.Equal(0f, Mathf.DeltaAngle(0f, tilt.transform.GetChild(0).localEulerAngles.y), 0);
	}

	[Fact]
	public void SwitchingThePivotOffDuringAResetDoesNotHoldTheTiltAtZeroForGood()
	{
		CameraTilt tilt = MakeTilt();
		tilt.StartResetASecond();
		Engine.Run(0.5f);
		// After being switched off and on mid-reset, the pivot must respond again, with 0.2 giving
		// 10°.
		tilt.gameObject.SetActive(false);
		tilt.gameObject.SetActive(true);
		InputState.acceleration = new Vector3(0.2f, 0f, 0f);
		Engine.Run(1f);
		Assert.Equal(10f, Mathf.DeltaAngle(0f, tilt.transform.GetChild(0).localEulerAngles.y), 0);
	}
}

public class CameraZoomInTests : GameTest
{
	[Fact]
	public void FieldOfViewNarrowsAtSpeedUntilTarget()
	{
		CameraZoomIn zoom = Make<CameraZoomIn>("Main Camera");
		Camera cam = zoom.gameObject.AddComponent<Camera>();
		zoom.targetFOV = 20f;
		zoom.Speed = 40f;
		Engine.Run(0.5f);
		// A new Camera starts at 60°, and 60 minus 40 per second over 0.5 s gives 40.
		Assert.Equal(40f, cam.fieldOfView, 0);
		Engine.Run(1.5f);
		// Narrowing stops at the 20° target instead of running past it.
		Assert.InRange(cam.fieldOfView, 19.2f, 20f);
	}
}

public class padDirectingTests : GameTest
{
	[Fact]
	public void PadArrowTurnsWithTheTargetsHeading()
	{
		Transform player = new GameObject("Player").transform;
		padDirecting pad = Make<padDirecting>("PadArrow");
		pad.target = player;
		pad.rotationOffset = 90f;
		player.eulerAngles = new Vector3(0f, 30f, 0f);
		Engine.Step();
		// The arrow's z equals the target's yaw plus the offset: 30 + 90 = 120 and 200 + 90 = 290.
		Assert.Equal(120f, pad.transform.eulerAngles.z, 2);
		player.eulerAngles = new Vector3(0f, 200f, 0f);
		Engine.Step();
		Assert.Equal(290f, pad.transform.eulerAngles.z, 2);
	}
}
