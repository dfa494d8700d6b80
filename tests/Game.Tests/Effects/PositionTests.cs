/*
 * Checks three placement components by building each on fresh objects, stepping the engine and
 * comparing positions with EffectsAssert.Near. BetweenPosition is placed between two pivots,
 * BetweenPositionB follows the average of its pivots, and PositionByScreenRatio is offset by the
 * screen's aspect ratio.
 */
using UnityEngine;
using Xunit;

public class BetweenPositionTests : GameTest
{
	[Fact]
	public void SitsThirtyPercentFromAFacesAAndDrawsTheLine()
	{
		var a = new GameObject("Player").transform;
		var b = new GameObject("Boss").transform;
		b.position = new Vector3(10f, 0f, 0f);
		var line = Make<LineRenderer>("BetweenPosition");
		var between = line.gameObject.AddComponent<BetweenPosition>();
		between.pivotATransform = a; between.pivotBTransform = b;
		between.isRotation = true; between.isLineRenderer = true;
		Engine.Step();
		// With A at the origin and B at (10, 0, 0), 30 percent of the way is (3, 0, 0), and
		// forward points from B back toward A, here -x.
		EffectsAssert.Near(new Vector3(3f, 0f, 0f), line.transform.position);
		EffectsAssert.Near(Vector3.left, line.transform.forward);
		b.position = new Vector3(0f, 0f, 10f);
		Engine.Step();
		// With B at (0, 0, 10), 0.3 × 10 gives 3 on z, and facing A now means -z.
		EffectsAssert.Near(new Vector3(0f, 0f, 3f), line.transform.position);
		EffectsAssert.Near(Vector3.back, line.transform.forward);
		// With isLineRenderer set, the line's two points are the pivots themselves.
		EffectsAssert.Near(a.position, line.GetPosition(0));
		EffectsAssert.Near(b.position, line.GetPosition(1));
	}

	[Fact]
	public void StaysPutWhileAPivotIsMissing()
	{
		var between = Make<BetweenPosition>("BetweenPosition", new Vector3(5f, 5f, 5f));
		between.pivotATransform = new GameObject("Player").transform;
		// Only pivot A is set, and over 0.1 s the object must keep its start position and nothing
		// may be logged, so a missing pivot is neither a move nor an error.
		Engine.Run(0.1f);
		EffectsAssert.Near(new Vector3(5f, 5f, 5f), between.transform.position);
		Assert.Empty(Engine.log);
	}
}

public class BetweenPositionBTests : GameTest
{
	[Fact]
	public void FollowsTheAverageOfItsPivots()
	{
		var center = Make<BetweenPositionB>("Center");
		Transform p0 = Make<Transform>("P0"), p1 = Make<Transform>("P1", new Vector3(6f, 0f, 0f)), p2 = Make<Transform>("P2", new Vector3(0f, 3f, 9f));
		center.pivots = new[] { p0, p1, p2 };
		Engine.Step();
		// (0+6+0)/3 = 2, (0+0+3)/3 = 1 and (0+0+9)/3 = 3.
		EffectsAssert.Near(new Vector3(2f, 1f, 3f), center.transform.position);
		p0.position = new Vector3(3f, 0f, 0f);
		Engine.Step();
		// Moving P0 to x 3 makes x (3+6+0)/3 = 3, so the center is worked out again every frame,
		// not only at start.
		EffectsAssert.Near(new Vector3(3f, 1f, 3f), center.transform.position);
	}
}

public class PositionByScreenRatioTests : GameTest
{
	static PositionByScreenRatio Place(bool realtime)
	{
		// The resolution is set before the component exists, so its first placement sees a 1280 ×
		// 720 screen; each test restores it in finally so later tests start from the same aspect.
		Screen.SetResolution(1280, 720, false);
		var p = Make<PositionByScreenRatio>("HudAnchor", new Vector3(1f, 2f, 0f));
		p.PitchRate = new Vector3(0.9f, 0f, 0.45f);
		p.RealtimeUpdate = realtime;
		return p;
	}

	[Fact]
	public void OffsetsByPitchRateTimesAspectOnceAtStart()
	{
		var p = Place(false);
		try
		{
			Engine.Step();
			// The aspect is 1280/720 ≈ 1.778, so x = 1 + 0.9 × 1.778 = 2.6 and z = 0 + 0.45 ×
			// 1.778 = 0.8, with y untouched.
			EffectsAssert.Near(new Vector3(2.6f, 2f, 0.8f), p.transform.position);
			Screen.SetResolution(1024, 768, false);
			Engine.Run(0.3f);
			// Without RealtimeUpdate, the switch to 4:3 leaves the position as it was.
			EffectsAssert.Near(new Vector3(2.6f, 2f, 0.8f), p.transform.position);
		}
		finally { Screen.SetResolution(1280, 720, false); }
	}

	[Fact]
	public void RealtimeUpdateFollowsAResolutionChange()
	{
		var p = Place(true);
		try
		{
			Engine.Step();
			Screen.SetResolution(1024, 768, false);
			Engine.Run(0.15f);
			// At 1024/768 ≈ 1.333, x = 1 + 0.9 × 1.333 = 2.2 and z = 0.45 × 1.333 = 0.6; the
			// offset is taken from the start position, not added to the earlier one.
			EffectsAssert.Near(new Vector3(2.2f, 2f, 0.6f), p.transform.position);
		}
		finally { Screen.SetResolution(1280, 720, false); }
	}
}
