/*
 * Exercises level triggers that react to the player: door switches with keys and chains, a spawn
 * switch, a security camera's sight, and a roof that fades while the player is in its room. Each
 * builder places its object with LevelKit.Trigger or MobKit.Node and fills the public fields the
 * component reads. The tests then move the player with SetMyTransform and advance the engine to
 * watch lights, particles, spawn queues, events and doors change. A trigger that has fired loses
 * or disables its collider, and the tests check this to show it reacts once.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class Object_SwitchTests : GameTest
{
	// a door switch 5 m away: its door light, the object it enables, its blinking light and eye-catch, the door it slides
	static Object_Switch MakeSwitch(bool needKey, out GameObject door)
	{
		// A trigger of radius 2 at x 5, which fires when the player is teleported to (5,0,0).
		Object_Switch sw = LevelKit.Trigger<Object_Switch>("Switch", new Vector3(5f, 0f, 0f), 2f);
		sw.DoorLight = new GameObject("DoorLight").AddComponent<Light>();
		sw.DoorLight.color = Color.red;
		sw.EnableObject = new GameObject("Lamp");
		sw.EnableObject.SetActive(false);
		sw.Light = MobKit.Node("SwitchLight", sw.transform, typeof(ParticleSystem));
		sw.EyeCatch = MobKit.Node("EyeCatch", sw.transform, typeof(ParticleSystem));
		// The eye-catch starts playing so the test can see the switch stop it.
		sw.EyeCatch.particleSystem.Play();
		door = new GameObject("Door");
		door.transform.position = new Vector3(5f, 0f, 5f);
		sw.movingDoor = door;
		sw.moveDirection = new Vector3(0f, 3f, 0f);
		sw.DoorDelay = 0.5f;
		sw.mobSpawnQueue = 2;
		sw.needKey = needKey;
		return sw;
	}

	[Fact]
	public void ThePlayerStepsOnTheSwitchAndTheDoorSlidesOpen()
	{
		shooterRoot player = LevelKit.Boot();
		Object_Switch sw = MakeSwitch(false, out GameObject door);
		sw.EAP = LevelKit.Event();
		Engine.Run(0.5f);
		// An unlocked switch turns its door light from red to green during start-up, before anyone
		// touches it.
		Assert.Equal(Color.green, sw.DoorLight.color);
		Assert.False(sw.EnableObject.activeSelf);
		player.SetMyTransform(new Vector3(5f, 0f, 0f), 0f);
		Engine.Run(0.1f);
		Assert.True(sw.EnableObject.activeSelf);
		Assert.True(sw.Light.particleSystem.isPlaying);
		Assert.False(sw.EyeCatch.particleSystem.isPlaying);
		Assert.Equal(2, player.MobSpawnQueue);
		Assert.Equal(1, ((LevelKitEvent)sw.EAP).played);
		// The collider is destroyed on activation, so the switch cannot fire again.
		Assert.True(sw.collider == null);
		// The door has not moved yet because of the 0.5 s DoorDelay.
		Assert.Equal(0f, door.transform.position.y);
		Engine.Run(1.5f);
		// At 1.6 s the slide has finished: the start (5,0,5) plus moveDirection (0,3,0).
		Assert.Equal(new Vector3(5f, 3f, 5f), door.transform.position);
	}

	[Fact]
	public void ALockedSwitchWaitsForAKeyAndUsesIt()
	{
		shooterRoot player = LevelKit.Boot();
		Object_Switch sw = MakeSwitch(true, out GameObject door);
		player.SetMyTransform(new Vector3(5f, 0f, 0f), 0f);
		// Standing on a locked switch without keys does nothing: the light stays red, the lamp
		// stays off and the door stays put.
		Engine.Run(2f);
		Assert.Equal(Color.red, sw.DoorLight.color);
		Assert.False(sw.EnableObject.activeSelf);
		Assert.Equal(0f, door.transform.position.y);
		// With two keys, the switch spends one and counts one opened door.
		player.haveKeysCount = 2;
		Engine.Run(1.6f);
		Assert.Equal(1, player.haveKeysCount);
		Assert.Equal(1, player.OpenDoorCount);
		Assert.Equal(Color.green, sw.DoorLight.color);
		Assert.Equal(3f, door.transform.position.y);
	}

	[Fact]
	public void AChainSwitchActivatesItsLinkedSwitchesOneBySecondOrOnlyUnlocksThem()
	{
		LevelKit.Boot();
		Object_Switch[] linked = Enumerable.Range(0, 2).Select(i => MakeSwitch(true, out GameObject _)).ToArray();
		Object_Switch master = MakeSwitch(false, out GameObject _);
		master.ChainReaction = Object_Switch.ENUM_Chain.Activate;
		master.ChangeKeys = linked;
		Engine.Step();
		// Do is called directly instead of stepping on the switch.
		master.Do();
		Engine.Step();
		// An Activate chain fires its linked switches one per second. The first fires on the next
		// step even though it needs a key, and the second fires after 1 s.
		Assert.True(linked[0].EnableObject.activeSelf);
		Assert.False(linked[1].EnableObject.activeSelf);
		Engine.Run(1f);
		Assert.True(linked[1].EnableObject.activeSelf);
		Object_Switch locked = MakeSwitch(true, out GameObject _), unlocker = MakeSwitch(false, out GameObject _);
		// An Unlock chain only clears needKey and turns the light green. Nothing is enabled.
		unlocker.ChainReaction = Object_Switch.ENUM_Chain.Unlock;
		unlocker.ChangeKeys = new[] { locked };
		Engine.Step();
		unlocker.Do();
		Engine.Step();
		Assert.Equal(Color.green, locked.DoorLight.color);
		Assert.False(locked.EnableObject.activeSelf);
		Assert.False(locked.needKey);
	}

	[Fact]
	public void TwoSwitchesChainedToEachOtherEachActivateOnce()
	{
		shooterRoot player = LevelKit.Boot();
		Object_Switch a = MakeSwitch(false, out GameObject _), b = MakeSwitch(false, out GameObject _);
		a.ChainReaction = b.ChainReaction = Object_Switch.ENUM_Chain.Activate;
		a.ChangeKeys = new[] { b };
		// The two switches chain to each other, so activating one could feed back into the other.
		b.ChangeKeys = new[] { a };
		a.ActiveSound = AudioClip.Create("click", 4410, 1, 44100, false);
		Engine.Step();
		a.Do();
		Engine.Run(2f);
		Assert.True(b.EnableObject.activeSelf);
		// The sound of a plays exactly once, so the chain back from b does not activate a again.
		Assert.Single(player.myAudio_effect.oneShots, s => s.Key == a.ActiveSound);
	}
}

public class Object_SpawnSwitchTests : GameTest
{
	[Fact]
	public void SteppingOnItReleasesTheQueuedSpawnerOnce()
	{
		shooterRoot player = LevelKit.Boot();
		// A trigger of radius 2 at (0,0,6) that sets spawn queue 3 and drop queue 5.
		Object_SpawnSwitch sw = LevelKit.Trigger<Object_SpawnSwitch>("SpawnSwitch", new Vector3(0f, 0f, 6f), 2f);
		sw.mobSpawnQueue = 3;
		sw.mobDropQueue = 5;
		GameObject spawnerGo = new GameObject("Ambush");
		spawnerGo.SetActive(false);
		spawnerGo.transform.position = new Vector3(8f, 0f, 8f);
		spawnerGo.AddComponent<LineRenderer>();
		MobSpawner spawner = spawnerGo.AddComponent<MobSpawner>();
		spawner.mob0 = LevelKit.ZombiePrefab();
		spawner.SpawnQueue = 3;
		spawnerGo.SetActive(true);
		Engine.Run(3f);
		Assert.Empty(LevelKit.Mobs());
		// Stepping on it writes both queues to the player and destroys its collider.
		player.SetMyTransform(new Vector3(0f, 0f, 6f), 0f);
		Engine.Run(0.1f);
		Assert.Equal(3, player.MobSpawnQueue);
		Assert.Equal(5, player.MobDropQueue);
		Assert.True(sw.collider == null);
		// The spawner that was waiting for queue 3 is then released.
		Assert.True(Engine.RunUntil(() => LevelKit.Mobs().Length == 1, 2f));
	}
}

public class CamSightTests : GameTest
{
	// a security camera on a post with its lamp, whose sight (a capsule trigger) reaches 4 m ahead
	static CamSight MakeCamera()
	{
		GameObject post = new GameObject("SecurityCam");
		// The post carries the lamp, and the sight is a child capsule centred 4 m ahead. The sight
		// stays inactive until the capsule and CamSight are configured.
		MobKit.Node("Lamp", post.transform, typeof(Light));
		GameObject sight = MobKit.Node("Sight", post.transform);
		sight.SetActive(false);
		sight.transform.position = new Vector3(0f, 1f, 4f);
		CapsuleCollider capsule = sight.AddComponent<CapsuleCollider>();
		capsule.isTrigger = true;
		capsule.radius = 1f;
		capsule.height = 3f;
		CamSight cam = sight.AddComponent<CamSight>();
		cam.SpawnQueue = 4;
		cam.CallEvent = LevelKit.Event();
		sight.SetActive(true);
		return cam;
	}

	[Fact]
	public void SeesThePlayerOnceRaisesTheSirenAndCallsItsEvent()
	{
		shooterRoot player = LevelKit.Boot();
		CamSight cam = MakeCamera();
		Light lamp = cam.transform.parent.GetComponentInChildren<Light>();
		Engine.Run(0.5f);
		player.SetMyTransform(new Vector3(0f, 0f, 4f), 0f);
		Engine.Run(0.1f);
		// Being seen sets the spawn queue to 4, plays the event once, disables the sight collider
		// so it fires only once, and turns the lamp red.
		Assert.Equal(4, player.MobSpawnQueue);
		Assert.Equal(1, ((LevelKitEvent)cam.CallEvent).played);
		Assert.False(cam.collider.enabled);
		Assert.Equal(Color.red, lamp.color);
		Engine.Run(5f);
		// The clip at audioClips[26] plays three times in the next five seconds while the lamp
		// stays on. The lamp goes off about 1.2 s later.
		Assert.Equal(3, player.myAudio_effect.oneShots.Count(s => s.Key == player.audioClips[26]));
		Assert.True(lamp.enabled);
		Engine.Run(1.2f);
		Assert.False(lamp.enabled);
	}

	[Fact]
	public void APlayerHiddenInABarrelIsNotSeen()
	{
		shooterRoot player = LevelKit.Boot();
		CamSight cam = MakeCamera();
		player.SetMyTransform(new Vector3(0f, 0f, 4f), 0f);
		GameObject barrel = new GameObject("Barrel");
		barrel.SetActive(false);
		// With a hidable assigned, the player is not seen, nothing is queued and the sight stays
		// armed.
		player.theHidable = barrel.AddComponent<MvO_Barrel>();
		Engine.Run(1f);
		Assert.Equal(0, player.MobSpawnQueue);
		Assert.True(cam.collider.enabled);
	}
}

public class Object_BlindTests : GameTest
{
	// the black roof over a room and the room's trigger, the player 10 m away outside
	static Object_Blind MakeRoom()
	{
		// The roof gets two black materials, one opaque and one transparent, and is linked to a
		// radius-4 trigger at the origin.
		MeshRenderer roof = new GameObject("Roof").AddComponent<MeshRenderer>();
		roof.gameObject.SetActive(false);
		roof.transform.position = new Vector3(0f, 3f, 0f);
		Object_Blind blind = roof.gameObject.AddComponent<Object_Blind>();
		blind.myBlack = new Material(Shader.Find("Diffuse")) { name = "Black", color = Color.black };
		blind.myBlackTrans = new Material(Shader.Find("Transparent/Diffuse")) { name = "BlackTrans", color = Color.black };
		roof.gameObject.SetActive(true);
		LevelKit.Trigger<BlindTrigger>("RoomTrigger", Vector3.zero, 4f).Blind = blind;
		Scene.Player.SetMyTransform(new Vector3(10f, 0f, 0f), 0f);
		return blind;
	}

	[Fact]
	public void TheRoofFadesAwayWhileThePlayerIsInTheRoomAndBackWhenHeLeaves()
	{
		shooterRoot player = LevelKit.Boot();
		Object_Blind blind = MakeRoom();
		Engine.Run(0.5f);
		// Outside the room the roof uses opaque Black at alpha 1.
		Assert.StartsWith("Black", blind.renderer.sharedMaterial.name);
		Assert.Equal(1f, blind.renderer.material.GetColor("_Color").a);
		// Entering swaps the roof to BlackTrans and fades it at about 1 alpha per second: roughly
		// 0.5 after 0.5 s and 0 by 1.2 s.
		player.SetMyTransform(Vector3.zero, 0f);
		Engine.Run(0.5f);
		Assert.StartsWith("BlackTrans", blind.renderer.sharedMaterial.name);
		Assert.InRange(blind.renderer.material.GetColor("_Color").a, 0.4f, 0.6f);
		Engine.Run(0.7f);
		Assert.Equal(0f, blind.renderer.material.GetColor("_Color").a);
		player.SetMyTransform(new Vector3(10f, 0f, 0f), 0f);
		Engine.Run(1.2f);
		// After leaving, 1.2 s is enough for the roof to return to opaque Black.
		Assert.Equal("Black", blind.renderer.sharedMaterial.name);
	}

	[Fact]
	public void LeavingHalfwayFadesBackFromWhereItWas()
	{
		shooterRoot player = LevelKit.Boot();
		Object_Blind blind = MakeRoom();
		Engine.Run(0.5f);
		player.SetMyTransform(Vector3.zero, 0f);
		Engine.Run(0.5f);
		// Leaving half-faded starts the fade back from about 0.5, so 0.7 s is enough to reach
		// Black.
		player.SetMyTransform(new Vector3(10f, 0f, 0f), 0f);
		Engine.Run(0.7f);
		Assert.Equal("Black", blind.renderer.sharedMaterial.name);
	}
}
