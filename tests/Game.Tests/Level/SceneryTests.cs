/*
 * Tests scenery behaviours: a ruin that rumbles and then drops its pieces, an outline that
 * switches its shader by the player's distance, a helicopter that hovers, and a scouter dragged
 * with the mouse. Each test builds its object, moves time with Engine.Run or Step, moves the
 * player or the input state, and checks positions, materials or the sounds recorded in an audio
 * source's oneShots.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ReleaseRuinTests : GameTest
{
	[Fact]
	public void RumblesThenLetsItsPiecesFallWithTheirSoundsInTurn()
	{
		shooterRoot player = LevelKit.Boot();
		GameObject ruin = new GameObject("Ruin");
		ReleaseRuin release = ruin.AddComponent<ReleaseRuin>();
		release.audioClips = Enumerable.Range(0, 5).Select(i => AudioClip.Create("ruin" + i, 4410, 1, 44100, false)).ToArray();
		Rigidbody[] pieces = new[] { 2f, 4f }.Select(x =>
		{
			GameObject piece = MobKit.Node("Piece", ruin.transform, typeof(BoxCollider), typeof(Rigidbody));
			piece.transform.position = new Vector3(x, 3f, 5f);
			piece.rigidbody.isKinematic = true;
			return piece.rigidbody;
		}).ToArray();
		Engine.Step();
		// Sounds recorded during boot are cleared, so only the ruin's sounds are compared.
		player.myAudio_effect.oneShots.Clear();
		release.StartCoroutine(release.Do());
		// For 0.9 s the pieces hold at y 3; by 1.5 s they are free and below y 2.5.
		Engine.Run(0.9f);
		Assert.All(pieces, p => Assert.Equal(3f, p.position.y));
		Engine.Run(0.6f);
		Assert.All(pieces, p => Assert.False(p.isKinematic));
		Assert.All(pieces, p => Assert.True(p.position.y < 2.5f));
		Engine.Run(3f);
		// The clips are expected in the order 0, 1, 2, 4, 3, so clip 3 plays last.
		Assert.Equal(new[] { 0, 1, 2, 4, 3 }.Select(i => release.audioClips[i]), player.myAudio_effect.oneShots.Select(s => s.Key));
	}
}

public class OutlineTriggerTests : GameTest
{
	[Fact]
	public void OutlinesItsThingNearThePlayerAndPlainsItFarAway()
	{
		shooterRoot player = LevelKit.Boot();
		GameObject crate = new GameObject("Crate");
		crate.SetActive(false);
		crate.transform.position = new Vector3(10f, 0f, 0f);
		MeshRenderer mesh = MobKit.Node("Mesh", crate.transform, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
		mesh.material = new Material(Shader.Find("Custom/OutLine_Diffuse_130403"));
		OutlineControl outline = mesh.gameObject.AddComponent<OutlineControl>();
		outline.outlineThick = 0.004f;
		outline.color_outlineOn = Color.yellow;
		crate.AddComponent<OutlineTrigger>();
		crate.SetActive(true);
		Engine.Run(0.5f);
		// While the player is away from the crate at x 10, its mesh keeps plain Diffuse.
		Assert.Equal("Diffuse", mesh.material.shader.name);
		// At distance 5 the outline shader is on but its thickness is 0.
		player.SetMyTransform(new Vector3(5f, 0f, 0f), 0f);
		Engine.Run(1.1f);
		Assert.Equal("Custom/OutLine_Diffuse_130403", mesh.material.shader.name);
		Assert.Equal(0f, mesh.material.GetFloat("_Outline"));
		// At distance 3 the outline gets its set thickness of 0.004 and yellow; back at distance
		// 20 it returns to Diffuse.
		player.SetMyTransform(new Vector3(7f, 0f, 0f), 0f);
		Engine.Run(1.1f);
		Assert.Equal(0.004f, mesh.material.GetFloat("_Outline"));
		Assert.Equal(Color.yellow, mesh.material.GetColor("_OutlineColor"));
		player.SetMyTransform(new Vector3(-10f, 0f, 0f), 0f);
		Engine.Run(0.7f);
		Assert.Equal("Diffuse", mesh.material.shader.name);
	}
}

public class HelicopterTests : GameTest
{
	[Fact]
	public void ClimbsToItsHoverHeightAndBobsThereYawingAroundItsHeading()
	{
		LevelKit.Boot();
		Helicopter heli = Make<Helicopter>("Helicopter", new Vector3(5f, 0f, 20f));
		// With a heading of 90, the yaw is expected to swing between about 80 and 100, which is 10
		// degrees either side.
		heli.Rotate = 90f;
		Assert.True(Engine.RunUntil(() => heli.transform.position.y > 4f, 10f));
		float low = float.MaxValue, high = float.MinValue, yawLow = 360f, yawHigh = 0f;
		// The check always returns false, so the run lasts the full 30 s while the lowest and
		// highest height and yaw are recorded.
		Engine.RunUntil(() =>
		{
			low = Mathf.Min(low, heli.transform.position.y);
			high = Mathf.Max(high, heli.transform.position.y);
			yawLow = Mathf.Min(yawLow, heli.transform.eulerAngles.y);
			yawHigh = Mathf.Max(yawHigh, heli.transform.eulerAngles.y);
			return false;
		}, 30f);
		Assert.InRange(low, 3f, 5f);
		Assert.InRange(high, 6f, 9f);
		Assert.InRange(yawLow, 79.9f, 81f);
		Assert.InRange(yawHigh, 99f, 100.1f);
		// Bobbing and yawing leave x and z where the helicopter was put.
		Assert.Equal(5f, heli.transform.position.x);
		Assert.Equal(20f, heli.transform.position.z);
	}
}

public class ScouterTests : GameTest
{
	[Fact]
	public void RegistersHidesThenFollowsTheDragWithinItsRectUntilLetGo()
	{
		shooterRoot player = LevelKit.Boot();
		Transform rect = new GameObject("ScouterRect").transform;
		Scouter scouter = Make<Scouter>("Scouter");
		scouter.myRect = rect;
		// After 0.1 s the scouter has registered with the player and hidden itself.
		Engine.Run(0.1f);
		Assert.Same(scouter, player.myScouter);
		Assert.False(scouter.gameObject.activeSelf);
		InputState.mousePosition = new Vector3(640f, 360f, 0f);
		InputState.SetMouseButton(0, true);
		Assert.True(scouter.Activate(new Vector2(640f, 360f), new Vector3(1f, 0f, 1f)));
		// A second Activate fails while the first drag is still held.
		Assert.False(scouter.Activate(Vector2.zero, Vector3.zero));
		// A mouse move of (-64, +32) pixels takes the scouter from (1,0,1) to (2,0,0.5): one world
		// unit per 64 pixels, with both axes turned the other way.
		InputState.mousePosition = new Vector3(576f, 392f, 0f);
		Engine.Step();
		Assert.Equal(new Vector3(2f, 0f, 0.5f), scouter.transform.position);
		// Going by that scale, moving to x 0 would reach x 11, but the rect stops it at 7. The
		// test also expects the warning widget's tween to be set from 1 to 0.
		InputState.mousePosition = new Vector3(0f, 360f, 0f);
		Engine.Step();
		Assert.Equal(7f, scouter.transform.position.x);
		TweenAlpha warning = player.jtjPanel.wigets[2].GetComponent<TweenAlpha>();
		Assert.Equal(1f, warning.from);
		Assert.Equal(0f, warning.to);
		// Letting go of the button hides the scouter again.
		InputState.SetMouseButton(0, false);
		Engine.Step();
		Assert.False(scouter.gameObject.activeSelf);
	}
}
