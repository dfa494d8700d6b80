/*
 * Checks level props through their visible effects: a dropper revealing items, a box's thud and
 * dust, a delayed message, actors placed on seed points, stage redirection, outline control, a
 * scouter's red flash, waypoint lookup and a swelling pillar. Most tests build the prop with Make,
 * add the components and fields it reads, and step once so Start runs. They then call a method or
 * send a message and compare transforms, materials, audio or active states. Material checks read
 * back the Material instances taken from the renderer, where the component's writes land.
 * RandomSpawnPosition's start-up runs on a separate thread with a timeout so a hang fails the test
 * instead of blocking it.
 */
using UnityEngine;
using Xunit;

public class DropperTests : GameTest
{
	[Fact]
	public void DropsAreHiddenUntilDoDrop()
	{
		var key = new GameObject("Key");
		var ammo = new GameObject("Ammo");
		Dropper dropper = Make<Dropper>("Crate");
		dropper.DropObjects = new[] { key, ammo };
		// Start hides every drop object.
		Engine.Step();
		Assert.False(key.activeSelf || ammo.activeSelf);
		// SendMessage runs DoDrop at once, so the drops are visible without another step.
		dropper.SendMessage("DoDrop");
		Assert.True(key.activeSelf && ammo.activeSelf);
	}
}

public class DroppingBoxTests : GameTest
{
	static DroppingBox MakeBox(float height, out GameObject dust)
	{
		// The floor is a 20×1×20 box at the origin with its top at y 0.5. The unit box rests at y
		// 1.0, and its 1 s clip does not play on awake.
		new GameObject("Floor").AddComponent<BoxCollider>().size = new Vector3(20f, 1f, 20f);
		dust = new GameObject("Dust");
		dust.SetActive(false);
		DroppingBox box = Make<DroppingBox>("Box", new Vector3(0f, height, 0f));
		box.gameObject.AddComponent<BoxCollider>();
		box.gameObject.AddComponent<Rigidbody>();
		box.gameObject.AddComponent<AudioSource>().clip = AudioClip.Create("thud", 44100, 1, 44100, false);
		box.audio.playOnAwake = false;
		box.CollisionParticle = dust;
		return box;
	}

	[Fact]
	public void BoxKnockedAcrossTheFloorAfterTheFirstTwoSecondsThudsByItsSpeedAndRaisesDust()
	{
		DroppingBox box = MakeBox(1.3f, out GameObject dust);
		// Holding the box kinematic for 2.1 s keeps it still until the silent window at the start
		// has passed.
		box.rigidbody.isKinematic = true;
		Engine.Run(2.1f);
		box.rigidbody.isKinematic = false;
		// An impulse of 8 on the default 1 kg body starts it at 8 m/s along x. The collision that
		// follows should play the thud at a volume of 3 to 4 and show the dust.
		box.rigidbody.AddForce(new Vector3(8f, 0f, 0f), ForceMode.Impulse);
		Assert.True(Engine.RunUntil(() => box.audio.isPlaying, 1f));
		Assert.InRange(box.audio.volume, 3f, 4f);
		Assert.True(dust.activeSelf);
	}

	[Fact]
	public void HitsInTheFirstTwoSecondsOfTheLevelAreSilent()
	{
		DroppingBox box = MakeBox(1.3f, out GameObject dust);
		// The same knock without the hold: the box settles below y 1.1 and slides within the first
		// second, yet there is no sound and no dust.
		box.rigidbody.AddForce(new Vector3(8f, 0f, 0f), ForceMode.Impulse);
		Engine.Run(1f);
		Assert.True(box.transform.position.y < 1.1f);
		Assert.False(box.audio.isPlaying);
		Assert.False(dust.activeSelf);
	}
}

public class DoInTimeTests : GameTest
{
	/// <summary>
	/// Records the time at which OpenGate arrives.
	/// </summary>
	public class DoInTimeTestsReceiver : MonoBehaviour { public float at = -1f; void OpenGate() { at = Time.time; } }

	[Fact]
	public void SendsTheMessageAfterTheDelay()
	{
		DoInTimeTestsReceiver receiver = Make<DoInTimeTestsReceiver>("Gate");
		DoInTime timer = receiver.gameObject.AddComponent<DoInTime>();
		timer.message = "OpenGate";
		timer.time = 1.5f;
		Engine.Run(1.4f);
		// Nothing has arrived at 1.4 s. By 1.9 s the message has come, stamped at about 1.5 s.
		Assert.Equal(-1f, receiver.at);
		Engine.Run(0.5f);
		Assert.Equal(1.5f, receiver.at, 1);
	}
}

public class RandomSpawnPositionTests : GameTest
{
	static Transform Seed(float x)
	{
		Transform t = new GameObject("Grave").transform;
		t.position = new Vector3(x, 0f, 0f);
		// The yaw is x times 10, so the seed at 3 faces 30° and the seed at 6 faces 60°.
		t.eulerAngles = new Vector3(0f, x * 10f, 0f);
		return t;
	}

	[Fact]
	public void EachSeedGetsOneActorStillAtTheOrigin()
	{
		var actors = new[] { new GameObject("A"), new GameObject("B"), new GameObject("C") };
		// Moving B off the origin leaves it out, since only actors at the origin are placed.
		actors[1].transform.position = new Vector3(9f, 9f, 9f);
		RandomSpawnPosition spawn = Make<RandomSpawnPosition>("Manager");
		spawn.RandomObject = actors;
		spawn.SeedPositions = new[] { Seed(3f), Seed(6f) };
		Engine.Step();
		Assert.Equal(new Vector3(9f, 9f, 9f), actors[1].transform.position);
		float[] xs = { actors[0].transform.position.x, actors[2].transform.position.x };
		System.Array.Sort(xs);
		// A and C land on 3 and 6 in random order, so their x values are sorted before comparing.
		Assert.Equal(new[] { 3f, 6f }, xs);
		Transform at6 = actors[0].transform.position.x == 6f ? actors[0].transform : actors[2].transform;
		// A placed actor also takes its seed's rotation: 60° for the seed at x 6.
		Assert.Equal(60f, at6.eulerAngles.y, 2);
	}

	[Fact]
	public void FewerActorsThanSeedsPlacesNothing()
	{
		var actor = new GameObject("A");
		RandomSpawnPosition spawn = Make<RandomSpawnPosition>("Manager");
		spawn.RandomObject = new[] { actor };
		spawn.SeedPositions = new[] { Seed(3f), Seed(6f) };
		Engine.Step();
		// With one actor for two seeds, nothing is placed and the actor stays at the origin.
		Assert.Equal(Vector3.zero, actor.transform.position);
	}

	[Fact]
	public void FewerActorsAtTheOriginThanSeedsPlacesThoseAndStartGoesOn()
	{
		var actors = new[] { new GameObject("A"), new GameObject("B") };
		actors[1].transform.position = new Vector3(9f, 9f, 9f);
		RandomSpawnPosition spawn = Make<RandomSpawnPosition>("Manager");
		spawn.RandomObject = actors;
		spawn.SeedPositions = new[] { Seed(3f), Seed(6f) };
		// IsBackground means a stuck Start thread cannot keep the test process alive after the
		// join times out.
		var start = new System.Threading.Thread(Engine.Step) { IsBackground = true };
		start.Start();
		Assert.True(start.Join(5000));	// Start has not hung
		Assert.Equal(new Vector3(3f, 0f, 0f), actors[0].transform.position);
		// The only actor at the origin takes the seed at x 3, and B is ignored.
		Assert.Equal(new Vector3(9f, 9f, 9f), actors[1].transform.position);
	}
}

public class GoToOtherStageTests : GameTest
{
	[Fact]
	public void StageStartedWithoutTheCoreLoadsStage0()
	{
		Make<GoToOtherStage>("GoToOtherStage");
		Engine.Step();
		// Without an object named theOne, start-up loads Stage0.
		Assert.Equal("Stage0", Application.loadedLevelName);
	}

	[Fact]
	public void StageReachedThroughTheCoreStays()
	{
		// An object named theOne makes GoToOtherStage leave the level alone.
		new GameObject("theOne");
		Make<GoToOtherStage>("GoToOtherStage");
		Engine.Step();
		Assert.Equal("", Application.loadedLevelName);
	}
}

public class OutlineControlTests : GameTest
{
	static OutlineControl MakeOutlined(string shader, out Material[] mats)
	{
		// Two materials with the given shader, yellow when on and black when off, and a thickness
		// of 0.004.
		MeshRenderer r = Make<MeshRenderer>("Door");
		r.materials = new[] { new Material(Shader.Find(shader)), new Material(Shader.Find(shader)) };
		OutlineControl outline = r.gameObject.AddComponent<OutlineControl>();
		outline.color_outlineOn = Color.yellow;
		outline.color_outlineOff = Color.black;
		outline.outlineThick = 0.004f;
		mats = r.materials;
		return outline;
	}

	[Fact]
	public void OutlineFadesInWhenNearAndDropsInstantly()
	{
		OutlineControl outline = MakeOutlined("Custom/OutLine_Diffuse_130403", out Material[] mats);
		// Start swaps the outline shader for plain Diffuse, so SetOutlineOn has no effect while it
		// is off and _Outline stays 0.
		Assert.Equal("Diffuse", mats[0].shader.name);
		outline.SetOutlineOn();
		Engine.Run(0.5f);
		Assert.Equal(0f, mats[0].GetFloat("_Outline"));
		// SetOutlineShader(true) puts the outline shader back on every material.
		outline.SetOutlineShader(true);
		Assert.Equal("Custom/OutLine_Diffuse_130403", mats[1].shader.name);
		outline.SetOutlineOn();
		Engine.Run(0.2f);
		// The thickness fades from 0 to 0.004 in about 0.5 s, so at 0.2 s it is about 0.0016.
		Assert.InRange(mats[1].GetFloat("_Outline"), 0.0015f, 0.0025f);
		Engine.Run(0.3f);
		Assert.Equal(0.004f, mats[1].GetFloat("_Outline"));
		Assert.Equal(Color.yellow, mats[0].GetColor("_OutlineColor"));
		// SetOutlineOff(true) drops the thickness to 0 at once and applies the off colour.
		outline.SetOutlineOff(true);
		Assert.Equal(0f, mats[0].GetFloat("_Outline"));
		Assert.Equal(Color.black, mats[1].GetColor("_OutlineColor"));
	}

	[Fact]
	public void OverShaderSwapsToAnUncutCutoutAndBack()
	{
		OutlineControl outline = MakeOutlined("Custom/OutLine_DiffuseOver_130710", out Material[] mats);
		// The Over variant is swapped to Transparent/Cutout/Diffuse with _Cutoff 0, so nothing is
		// cut away. SetOutlineShader(true) swaps it back.
		Assert.Equal("Transparent/Cutout/Diffuse", mats[1].shader.name);
		Assert.Equal(0f, mats[1].GetFloat("_Cutoff"));
		outline.SetOutlineShader(true);
		Assert.Equal("Custom/OutLine_DiffuseOver_130710", mats[0].shader.name);
	}
}

public class ScouterRectTests : GameTest
{
	static ScouterRect MakeRect(out MeshRenderer rect)
	{
		ScouterRect scouter = Make<ScouterRect>("ScouterRect");
		rect = new GameObject("Rect").AddComponent<MeshRenderer>();
		rect.transform.parent = scouter.transform;
		// One step runs Start, which hides the child renderer.
		Engine.Step();
		return scouter;
	}

	[Fact]
	public void RedRectFlashesAndFadesToBlackThenHides()
	{
		ScouterRect scouter = MakeRect(out MeshRenderer rect);
		Assert.False(rect.enabled);
		scouter.StartRedRect();
		Assert.True(rect.enabled);
		Assert.Equal(Color.red, rect.material.GetColor("_TintColor"));
		Engine.Run(0.2f);
		// The red fades to black, about halfway at 0.2 s, and the rect is black and hidden by 0.5
		// s.
		Assert.Equal(0.5f, rect.material.GetColor("_TintColor").r, 1);
		Engine.Run(0.3f);
		Assert.False(rect.enabled);
		Assert.Equal(Color.black, rect.material.GetColor("_TintColor"));
	}

	[Fact]
	public void ASecondFlashWithinOneSecondIsIgnored()
	{
		ScouterRect scouter = MakeRect(out MeshRenderer rect);
		scouter.StartRedRect();
		Engine.Run(0.6f);
		// A second call 0.6 s after the first is ignored, and one at 1.1 s is accepted, so calls
		// are blocked for a second after an accepted flash.
		scouter.StartRedRect();
		Assert.False(rect.enabled);
		Engine.Run(0.5f);
		scouter.StartRedRect();
		Assert.True(rect.enabled);
	}
}

public class MobWaypointSetTests : GameTest
{
	[Fact]
	public void ChildrenAreTheWaypointsInOrder()
	{
		var set = new GameObject("Waypoints");
		set.SetActive(false);
		set.transform.position = new Vector3(10f, 0f, 0f);
		for (int i = 1; i <= 3; i++)
		{
			Transform p = new GameObject("wp" + i).transform;
			p.parent = set.transform;
			p.localPosition = new Vector3(0f, 0f, i * 2f);
		}
		// The component is added while the set is inactive, so it reads its children only on
		// activation.
		MobWaypointSet waypoints = set.AddComponent<MobWaypointSet>();
		set.SetActive(true);
		// Indices start at 0 and give world positions: index 0 is (10,0,2) and index 2 is
		// (10,0,6).
		Assert.Equal(new Vector3(10f, 0f, 2f), waypoints.WaypointPosition(0));
		Assert.Equal(new Vector3(10f, 0f, 6f), waypoints.WaypointPosition(2));
	}
}

public class JHMinaBigStickTests : GameTest
{
	[Fact]
	public void BigSwellsThePillarThenItSettlesSlightlyLarger()
	{
		JHMinaBigStick stick = Make<JHMinaBigStick>("BigStick");
		Engine.Step();
		stick.Big();
		float peak = 0f;
		// The lambda never returns true, so RunUntil just runs the full 1.5 s while tracking the
		// largest x scale.
		Engine.RunUntil(() => { peak = Mathf.Max(peak, stick.transform.localScale.x); return false; }, 1.5f);
		Assert.InRange(peak, 1.17f, 1.2f);
		Vector3 s = stick.transform.localScale;
		// The scale peaks between 1.17 and 1.2 and settles between 1.01 and 1.05, the same on all
		// three axes.
		Assert.InRange(s.x, 1.01f, 1.05f);
		Assert.Equal(s.x, s.y);
		Assert.Equal(s.x, s.z);
	}
}
