using UnityEngine;
using Xunit;

public class SethRunTests : GameTest
{
	// Base2's Seth ("SethBot") as its scene holds him: nav agent, animated model, highlight ring, the trigger he turns off
	// at the goal, on a route of CatWaypoints (the event he plays at each), with the golem the goal wakes
	static SethRun Seth(shooterRoot player, params string[] events)
	{
		player.isAutoPlayAuto = true;
		GameObject route = new GameObject("SethRoute");
		for (int i = 0; i < events.Length; i++)
		{
			CatWaypoint point = MobKit.Node("SethWaypoint" + i, route.transform, typeof(CatWaypoint)).GetComponent<CatWaypoint>();
			// Waypoints lie 5 m apart from Seth's start, at z = 2, 7, 12, 17 for four events.
			point.transform.position = new Vector3(0f, 0f, 2f + 5f * i);
			point.eventName = events[i];
		}
		// The golem's collider starts off; turning it on is the sign that the goal has woken it.
		new GameObject("Golem").AddComponent<BoxCollider>().enabled = false;
		GameObject go = new GameObject("SethBot");
		// The object is kept inactive until every part and the first waypoint are set.
		go.SetActive(false);
		go.transform.position = new Vector3(0f, 0f, 2f);
		go.AddComponent<NavMeshAgent>().speed = 3f;
		go.AddComponent<AudioSource>();
		MobKit.Node("Model", go.transform, typeof(Animator));
		SethRun seth = go.AddComponent<SethRun>();
		seth.highlight = MobKit.Node("highlight", go.transform, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
		seth.highlight.material = MobKit.Mat("ring");
		seth.myTrigger = MobKit.Node("SethTrigger", go.transform);
		seth.audioClips = new[] { AudioClip.Create("seth", 44100, 1, 44100, false) };
		seth.toWaypoint = route.transform.GetChild(0).GetComponent<CatWaypoint>();
		go.SetActive(true);
		// One step lets SethRun start before the chase flag is raised.
		Engine.Step();
		seth.StartChase = true;	// as the stage event sends him off
		return seth;
	}

	[Fact]
	public void SethRunsAheadWaitsForThePlayerAndAtTheGoalWakesTheGolemThenGoesOnAndLeaves()
	{
		shooterRoot player = MobKit.Boot();
		SethRun seth = Seth(player, "Evt_Test_Start", "Evt_Test_Wait", "Evt_Test_Goal", "Evt_Test_End");
		NavMeshAgent agent = seth.GetComponent<NavMeshAgent>();
		Assert.True(Engine.RunUntil(() => agent.velocity.magnitude > 0.4f, 2f));
		Assert.Equal(11, seth.GetComponentInChildren<Animator>().GetInteger("codeNumber"));
		Assert.True(agent.speed > 3f);	// hurried by the player close behind
		Assert.True(Engine.RunUntil(() => seth.transform.position.z > 6.9f, 3f));
		Engine.Run(2f);
		Assert.Equal(7f, seth.transform.position.z, 1);	// waiting for the player
		Assert.Equal(3f, agent.speed);

		// Bringing the player within 2 m of Seth's waiting spot at z = 7 releases him.
		player.SetMyTransform(new Vector3(0f, 0f, 5f), 0f);
		Assert.True(Engine.RunUntil(() => GameObject.Find("Golem").GetComponent<BoxCollider>().enabled, 6f));
		Assert.False(seth.myTrigger.activeSelf);
		Engine.Run(1f);
		Assert.Equal(12f, seth.transform.position.z, 1);	// at the goal until the mobs come
		// A queued mob lets him leave the goal, and he must be destroyed within 4 s.
		player.MobSpawnQueue = 1;
		GameObject go = seth.gameObject;
		Assert.True(Engine.RunUntil(() => go == null, 4f));
	}

	[Fact]
	public void APlayerNotAtTheGoalInTenSecondsDespairs()
	{
		shooterRoot player = MobKit.Boot();
		SethRun seth = Seth(player, "Evt_Test_Start", "Evt_Test_Goal");
		// Putting the player 20 m behind the goal at z = 12 keeps him from arriving in time.
		player.SetMyTransform(new Vector3(0f, 0f, -8f), 0f);
		// 16 s leaves room for Seth's run plus the ten-second count.
		Assert.True(Engine.RunUntil(() => player.DisableContinue, 16f));
		Assert.Equal("FinalCountDown pop-up message (Base2 41)", player.panel__Public.transform.Find("PopUpMessage").GetComponent<UILabel>().text);
		Assert.False(GameObject.Find("Golem").GetComponent<BoxCollider>().enabled);
	}
}
