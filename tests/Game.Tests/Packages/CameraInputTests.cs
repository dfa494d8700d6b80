/*
 * Drives camera and UI components with simulated touches and screen sizes, then checks the
 * transforms and clip ranges they leave behind. CameraInputTouch.Finger builds the touches that
 * the swipe and pinch tests hand to InputState. The JAManager made in each scene carries
 * m_bCamMove, which the tests switch off mid-run to show the camera freezing and switch back on to
 * show it resuming.
 */
using UnityEngine;
using Xunit;

static class CameraInputTouch
{
	/// <summary>
	/// Every touch is in the Moved phase and its delta is vertical only, so the default dy of 0
	/// gives a finger that marks a position without swiping.
	/// </summary>
	public static Touch Finger(int id, float x, float y, float dy = 0f)
	{
		return new Touch { fingerId = id, position = new Vector2(x, y), deltaPosition = new Vector2(0f, dy), phase = TouchPhase.Moved };
	}
}

public class MoveBySwipeTests : GameTest
{
	/// <summary>
	/// The camera hangs one unit behind the rig, so the tests can measure the rig's own local
	/// position apart from the camera's.
	/// </summary>
	static MoveBySwipe Rig()
	{
		MoveBySwipe rig = Make<MoveBySwipe>("CameraRig");
		var cam = new GameObject("Camera");
		cam.transform.parent = rig.transform;
		cam.transform.localPosition = new Vector3(0f, 0f, -1f);
		return rig;
	}

	[Fact]
	public void SwipeOnTheLeftHalfLiftsTheRigOnlyWhileJAManagerAllowsIt()
	{
		JAManager ja = Make<JAManager>("JAManager");
		MoveBySwipe rig = Rig();
		InputState.SetTouches(CameraInputTouch.Finger(0, 200f, 300f, -25f));
		Engine.Run(0.06f);
		// While movement is allowed the rig reaches 0.256 after 0.06 s. The 0.1 s run with
		// m_bCamMove off leaves it there, and it reaches 0.7 only after movement is allowed again.
		Assert.Equal(0.256f, rig.transform.localPosition.y, 3);
		ja.m_bCamMove = false;
		Engine.Run(0.1f);
		Assert.Equal(0.256f, rig.transform.localPosition.y, 3);
		ja.m_bCamMove = true;
		Engine.Run(0.1f);
		Assert.Equal(0.7f, rig.transform.localPosition.y, 3);
	}

	[Fact]
	public void SwipeOnTheRightHalfIsLeftToTheOtherControls()
	{
		Make<JAManager>("JAManager");
		MoveBySwipe rig = Rig();
		InputState.SetTouches(CameraInputTouch.Finger(0, 900f, 300f, -25f));
		Engine.Run(0.2f);
		// The same downward swipe at x 900 instead of x 200 leaves the rig exactly where it
		// started.
		Assert.Equal(0f, rig.transform.localPosition.y);
	}
}

public class PinchZoomTests : GameTest
{
	[Fact]
	public void SpreadingTwoFingersZoomsInOnlyWhileJAManagerAllowsIt()
	{
		JAManager ja = Make<JAManager>("JAManager");
		PinchZoom zoom = Make<PinchZoom>("Camera");
		zoom.inPosition = new Vector3(0f, 0f, -1f);
		zoom.outPosition = new Vector3(0f, 0f, -5f);
		Engine.Step();
		Assert.Equal(-5f, zoom.transform.localPosition.z, 3);
		// The fingers start 200 pixels apart and then spread to 520 apart, which moves the camera
		// from the out position at z -5 to z -3.
		InputState.SetTouches(CameraInputTouch.Finger(0, 400f, 360f), CameraInputTouch.Finger(1, 600f, 360f));
		Engine.Step();
		InputState.SetTouches(CameraInputTouch.Finger(0, 240f, 360f), CameraInputTouch.Finger(1, 760f, 360f));
		Engine.Step();
		Assert.Equal(-3f, zoom.transform.localPosition.z, 3);
		ja.m_bCamMove = false;
		InputState.SetTouches(CameraInputTouch.Finger(0, 100f, 360f), CameraInputTouch.Finger(1, 1100f, 360f));
		Engine.Run(0.1f);
		Assert.Equal(-3f, zoom.transform.localPosition.z, 3);
	}
}

public class ResizeClippingTests : GameTest
{
	[Fact]
	public void FitsTheClipHeightToTheScreenAndFollowsItOnlyWhenRealtime()
	{
		UIPanel fixedPanel = Make<UIPanel>("FixedScrollPanel"), livePanel = Make<UIPanel>("LiveScrollPanel");
		fixedPanel.clipRange = livePanel.clipRange = new Vector4(0f, 10f, 400f, 300f);
		Make<ResizeClipping>("ResizeFixed").myScrollBar = fixedPanel;
		ResizeClipping live = Make<ResizeClipping>("ResizeLive");
		live.myScrollBar = livePanel;
		live.RealtimeUpdate = true;
		Engine.Step();
		// Both panels start with a clip height of 300 and are fitted to 270 on the first frame,
		// whether or not they are realtime.
		Assert.Equal(270f, fixedPanel.clipRange.w, 3);
		Assert.Equal(270f, livePanel.clipRange.w, 3);
		// Only the height is fitted: the x, y and z of clipRange keep their original 0, 10 and
		// 400.
		Assert.Equal(new Vector3(0f, 10f, 400f), (Vector3)livePanel.clipRange);
		Screen.SetResolution(1024, 768, false);
		// After the resize only the realtime panel refits, to 360. The fixed panel keeps the 270
		// it computed at start.
		Engine.Run(0.12f);
		Assert.Equal(360f, livePanel.clipRange.w, 3);
		Assert.Equal(270f, fixedPanel.clipRange.w, 3);
	}
}
