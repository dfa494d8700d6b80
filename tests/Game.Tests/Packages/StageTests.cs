/*
 * Covers three stage-level behaviours: a corpse whose ragdoll bones scatter, settle and fade out;
 * a loader that switches to a named stage after a delay or on a key press; and a floating object
 * that moves between waypoints while its child model bobs and spins. Each object is built inactive
 * and then activated, so its components start with their children and settings already in place.
 */
using UnityEngine;
using Xunit;

public class CorpseSetTests : GameTest
{
	[Fact]
	public void CorpseScattersItsBonesSettlesAndFadesOutWhenToldToDisappear()
	{
		var corpse = new GameObject("Corpse");
		corpse.SetActive(false);
		var body = new GameObject("Body");
		body.transform.parent = corpse.transform;
		var bones = new Rigidbody[3];
		for (int i = 0; i < bones.Length; i++)
		{
			bones[i] = new GameObject("Bone" + i).AddComponent<Rigidbody>();
			bones[i].gameObject.AddComponent<MeshRenderer>();
			bones[i].transform.parent = body.transform;
		}
		body.AddComponent<RagdollControl>();
		corpse.AddComponent<CorpseSet>().randomPower = 5f;
		corpse.SetActive(true);
		Engine.Step();
		// With randomPower 5, every bone is moving at between 4.7 and 5.3 after the first step.
		foreach (Rigidbody bone in bones) Assert.InRange(bone.velocity.magnitude, 4.7f, 5.3f);
		Engine.Run(1f);
		foreach (Rigidbody bone in bones) { Assert.True(bone.isKinematic); Assert.Equal(Vector3.zero, bone.velocity); }
		// After one second the bones are frozen: kinematic, with zero velocity, and at different
		// positions from each other.
		Assert.True(bones[0].transform.localPosition != bones[1].transform.localPosition);
		corpse.GetComponent<CorpseSet>().StartDisappear();
		Renderer skin = bones[0].renderer;
		// Once StartDisappear is called, the shader changes to Transparent/Diffuse within 3.1 s.
		// The alpha is about half one second later, and the corpse is destroyed within another 1.1
		// s.
		Assert.True(Engine.RunUntil(() => skin.sharedMaterial.shader.name == "Transparent/Diffuse", 3.1f));
		Engine.Run(1f);
		Assert.InRange(skin.sharedMaterial.color.a, 0.4f, 0.6f);
		Assert.True(Engine.RunUntil(() => corpse == null, 1.1f));
	}
}

public class DownloadObb_seperatedTests : GameTest
{
	[Fact]
	public void LoadsTheStageOnlyAfterItsDelay()
	{
		Make<DownloadObb_seperated>("DownloadObb").Stage = "Title";
		Engine.Run(7.9f);
		Assert.Equal("", Application.loadedLevelName);
		// Nothing is loaded at 7.9 s and Title is loaded by 8.1 s, so the delay ends inside that
		// window.
		Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "Title", 0.2f));
	}

	[Fact]
	public void AKeyPressSkipsTheDelay()
	{
		Make<DownloadObb_seperated>("DownloadObb").Stage = "Title";
		Engine.Step();
		// The loader runs one step before the key is pressed. A single step with Space held then
		// loads the stage at once.
		InputState.SetKey(KeyCode.Space, true);
		Engine.Step();
		Assert.Equal("Title", Application.loadedLevelName);
	}
}

public class FloatingTests : GameTest
{
	[Fact]
	public void DriftsToItsWaypointsWhileItsModelBobsAndTumbles()
	{
		var go = new GameObject("FloatingRock");
		go.SetActive(false);
		var model = new GameObject("model");
		model.transform.parent = go.transform;
		var spin = model.AddComponent<simpleRotate>();
		Transform first = new GameObject("Waypoint0").transform, second = new GameObject("Waypoint1").transform;
		first.position = new Vector3(0f, 0f, 8f);
		second.position = new Vector3(8f, 0f, 8f);
		var floating = go.AddComponent<Floating>();
		floating.waypoints = new[] { first, second };
		floating.multiply = 10f;
		floating.moveSpeed = 2f;
		go.SetActive(true);
		float top = 0f;
		// While it waits, up to 4 s, for the waypoint index to move to 1, the lambda records the
		// model's highest local y as the height of the bob.
		Assert.True(Engine.RunUntil(() => { top = Mathf.Max(top, model.transform.localPosition.y); return floating.currentWaypointNumber == 1; }, 4f));
		// The index moves on at about z 7, roughly a metre before the first waypoint at z 8.
		Assert.InRange(go.transform.position.z, 6.9f, 7.1f);
		Assert.InRange(top, 0.15f, 0.21f);
		Assert.True(spin.rotateSpeedX != 0f || spin.rotateSpeedY != 0f || spin.rotateSpeedZ != 0f);
	}
}
