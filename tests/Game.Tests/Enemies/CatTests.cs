/*
 * Runs the Harbor2 cat and Abyss1's event cat through whole stage behaviours by stepping the
 * engine and reading animator codes, logged chats, popup text and the player's state. CatOnRoute
 * and Harbor2Cat assemble a cat, its waypoint route and the clear event in the order the tests
 * rely on. The Cat tests then either keep the player beside the cat or leave him behind.
 * CatEventTests calls the event cat's MoveTo, SetAnimation, Sound, DoEffect and LookKali directly.
 */
using UnityEngine;
using Xunit;

public class CatTests : GameTest
{
	// Harbor2's cat: nav agent, animated model, voice and blinking highlight ring, on a route of CatWaypoints (each with
	// the event it plays there) whose last one ends at the stage's clear event
	static Cat CatOnRoute(Vector3 start, params string[] events)
	{
		GameObject route = new GameObject("CatRoute");
		// There is one waypoint per event name, placed 3 m apart along +z from start, so three
		// events give points at start, +3 and +6 on z.
		for (int i = 0; i < events.Length; i++)
		{
			CatWaypoint point = MobKit.Node("CatWaypoint" + i, route.transform, typeof(CatWaypoint)).GetComponent<CatWaypoint>();
			point.transform.position = start + Vector3.forward * 3f * i;
			point.eventName = events[i];
		}
		GameObject go = new GameObject("Cat");
		// The object stays inactive while its parts and fields are added, so the Cat's Awake runs
		// only at SetActive(true), with its highlight, clips and first waypoint already set.
		go.SetActive(false);
		go.transform.position = start;
		go.AddComponent<NavMeshAgent>().enabled = false;
		go.AddComponent<AudioSource>();
		MobKit.Node("Model", go.transform, typeof(Animator));
		Cat cat = go.AddComponent<Cat>();
		cat.highlight = MobKit.Node("highlight", go.transform, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
		cat.highlight.material = MobKit.Mat("ring");
		cat.audioClips = new[] { AudioClip.Create("meow", 44100, 1, 44100, false) };
		// The cat starts out toward the route's first waypoint.
		cat.toWaypoint = route.transform.GetChild(0).GetComponent<CatWaypoint>();
		go.SetActive(true);
		return cat;
	}

	// Harbor2 as its scene holds the cat's walk: the route from near the player to the clear event, the chats read on
	static Cat Harbor2Cat(shooterRoot player)
	{
		player.isAutoPlayAuto = true;
		Cat cat = CatOnRoute(new Vector3(1f, 0f, 2f), "Evt_Test_Start", "Evt_Test_Chat", "Evt_Test_End");
		GameObject clear = new GameObject("Clear");
		clear.AddComponent<EAP_Harbor>().autoPlayName = "Harbor2Clear";
		// The clear object goes on the third waypoint, the one carrying Evt_Test_End, so reaching
		// the end of the route reaches Harbor2Clear.
		cat.toWaypoint.transform.parent.GetChild(2).GetComponent<CatWaypoint>().go = clear;
		// One step lets the cat and the clear object start before the walk is released.
		Engine.Step();
		cat.SetAnimation(10);	// as Harbor2's start event lets the cat go
		cat.StartChase = true;
		return cat;
	}

	[Fact]
	public void FollowedCloselyTheCatWalksItsRouteChattingAndAtItsEndClearsTheStage()
	{
		shooterRoot player = MobKit.Boot();
		Cat cat = Harbor2Cat(player);
		Animator anim = cat.GetComponentInChildren<Animator>();
		bool walked = false, sat = false;
		// The loop gives up after 30 s of game time, or stops as soon as the clear event has set
		// the player's external autoplay name.
		for (float end = Time.time + 30f; Time.time < end && player.externalAutoPlayName != "Harbor2Clear"; Engine.Step())
		{
			player.SetMyTransform(cat.transform.position + Vector3.back * 1.5f, 0f);	// the player keeps up with the cat
			// The animator's codeNumber is sampled every frame, and the test needs 11 and 20 each
			// seen at least once, which it reads as walking and sitting.
			walked |= anim.GetInteger("codeNumber") == 11;
			sat |= anim.GetInteger("codeNumber") == 20;
		}
		Assert.Equal("Harbor2Clear", player.externalAutoPlayName);
		Assert.True(walked && sat);
		// Kept 1.5 m behind the cat, the player must never have let it count itself lost.
		Assert.Equal(0, cat.missCatCount);
		// Chat lines are the log entries starting with "Chat: "; Substring(6) drops that
		// six-character prefix, and the three chats must come in route order.
		Assert.Equal(new[] { "Evt_Test_Start chat (NPCtext 8)", "Evt_Test_Chat chat (NPCtext 9)", "Evt_Test_End chat (NPCtext 10)" },
			System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(System.Linq.Enumerable.Where(Engine.log, l => l.StartsWith("Chat: ")), l => l.Substring(6))));
	}

	[Fact]
	public void LeftBehindItCountsItselfLostWarnsAndAtFifteenDespairsUnlessThePlayerAimsAtIt()
	{
		shooterRoot player = MobKit.Boot();
		Cat cat = Harbor2Cat(player);
		// With the player left at the origin, the lost count reaches 3 within 10 s, and by then
		// the warning popup shows.
		Assert.True(Engine.RunUntil(() => cat.missCatCount == 3, 10f));
		UILabel popup = player.panel__Public.transform.Find("PopUpMessage").GetComponent<UILabel>();
		Assert.Equal("Keep the cats close!", popup.text);
		cat.SendMessage("HitByGun");	// the player's aim finds it
		// HitByGun resets the lost count to 0 at once, and one frame later the animator shows code
		// 41.
		Assert.Equal(0, cat.missCatCount);
		Engine.Step();
		Assert.Equal(41, cat.GetComponentInChildren<Animator>().GetInteger("codeNumber"));
		// Left behind again, the count climbs to 15 within 20 s, after which the popup changes and
		// the player can no longer continue.
		Assert.True(Engine.RunUntil(() => cat.missCatCount == 15, 20f));
		Assert.Equal("Too many cats got lost.", popup.text);
		Assert.True(player.DisableContinue);
	}
}

// CatEvent: Abyss1's event cat, moved and posed by the stage script.
public class CatEventTests : GameTest
{
	[Fact]
	public void TheEventWalksItPosesItAndItsSoundsAndEffectsPlayAndItWatchesThePlayer()
	{
		shooterRoot player = MobKit.Boot();
		GameObject go = new GameObject("CatEvent");
		// The object stays inactive until its fields are set, as with the Harbor2 cat.
		go.SetActive(false);
		go.transform.position = new Vector3(3f, 0f, 3f);
		go.AddComponent<NavMeshAgent>();
		go.AddComponent<AudioSource>();
		MobKit.Node("Model", go.transform, typeof(Animator));
		CatEvent cat = go.AddComponent<CatEvent>();
		cat.audioClips = new[] { AudioClip.Create("meow", 44100, 1, 44100, false) };
		cat.Effects = new[] { Engine.CreatePrefab("effect_catSoul") };
		go.SetActive(true);
		Animator anim = go.GetComponentInChildren<Animator>();
		Engine.Step();

		// MoveTo sends it 5 m along +z: after 0.5 s the animator shows 11, and once it arrives the
		// code drops back to 10 and the position matches the target exactly.
		cat.MoveTo(new Vector3(3f, 0f, 8f));
		Engine.Run(0.5f);
		Assert.Equal(11, anim.GetInteger("codeNumber"));
		Assert.True(Engine.RunUntil(() => anim.GetInteger("codeNumber") == 10, 3f));
		Assert.Equal(new Vector3(3f, 0f, 8f), go.transform.position);
		cat.SetAnimation(51);
		Engine.Run(0.5f);
		Assert.Equal(51, anim.GetInteger("codeNumber"));
		cat.Sound(0);
		// Sound(0) plays clip 0 as a one-shot on the cat's AudioSource.
		Assert.Equal("meow", go.audio.oneShots[0].Key.name);
		cat.DoEffect(0);
		// DoEffect(0) spawns effect 0 near the cat, whose z is 8, and the test accepts a z of 7.4
		// to 7.6.
		Assert.InRange(GameObject.Find("effect_catSoul(Clone)").transform.position.z, 7.4f, 7.6f);

		cat.LookKali = true;
		Engine.Run(1f);
		Vector3 toPlayer = player.transform.position - go.transform.position;
		// Height is removed so that only the turn about the vertical axis is checked; after 1 s
		// with LookKali on, the cat's forward must be within 1 degree of the player.
		toPlayer.y = 0f;
		Assert.InRange(Vector3.Angle(go.transform.forward, toPlayer), 0f, 1f);
	}
}
