/*
 * Drives shooterRoot's event flow through its public calls and watches the log and the player's
 * flags. A delayed event waits its time, then holds control until it is done. A later delay, or
 * StopDelayAutoPlay, replaces or drops the pending event. The repeat checks wait for their goal
 * and for no other event to be playing. A ChatOnlyEvent trigger plays its lines once, and a switch
 * the player stands in plays its event once the current one ends.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static StageHelper;

// The rules the stage flow rests on (shooterRoot.Stage.cs, ExternalAutoPlay): delayed events, repeat checks, chat-only
// triggers and switches that start events. The events are EAP_Base1's one-line talks of Base4 (texts 9 and 10 of Base2).
public class AutoPlayFlowTests : GameTest
{
	/// <summary>
	/// The log lines the two talks write when they play; Logged matches whole lines.
	/// </summary>
	const string Dejavu = "Chat: Base4_Dejavu chat (Base2 9)", Dejavu2 = "Chat: Base4_Dejavu2 chat (Base2 10)";

	// the boot scene with the player at rest on the floor; chats go on after their reading time, as in Scene.StartStage
	static shooterRoot Boot()
	{
		Scene.BuildBoot();
		shooterRoot p = Scene.Player;
		p.isAutoPlayAuto = true;
		Engine.Step();
		// The player is put at rest at the origin only after one step of the booted scene.
		p.SetMyTransform(Vector3.zero, 0f);
		return p;
	}

	static EAP_Base1 Talk(string name, string autoPlayName)
	{
		EAP_Base1 eap = Event<EAP_Base1>(name, autoPlayName);
		// One step lets the new event run its first frame before a test plays it.
		Engine.Step();
		return eap;
	}

	static BoxCollider TriggerAt(GameObject go, Vector3 position)
	{
		// The 2 m box is centred 1 m up, so it spans from the given ground point to 2 m above it,
		// around a player standing there.
		go.transform.position = position + Vector3.up;
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = Vector3.one * 2f;
		return box;
	}

	[Fact]
	public void WaitAndAutoPlayPlaysTheEventAfterItsDelayThenGivesTheControlBack()
	{
		shooterRoot p = Boot();
		EAP_Base1 dejavu = Talk("Dejavu", "Base4_Dejavu");
		p.WaitAndAutoPlay(dejavu, 1f);
		// With a 1 s delay, nothing has played at 0.95 s and the chat is logged by 1.05 s. The
		// player then lacks input until the event ends.
		Engine.Run(0.95f);
		Assert.False(Logged(Dejavu) || p.isAutoPlaying);
		Assert.True(Engine.RunUntil(() => Logged(Dejavu), 0.1f));
		Assert.True(p.isAutoPlaying && !p.isInputable);
		Assert.True(Engine.RunUntil(() => !p.isAutoPlaying, 5f));
		Assert.True(p.isInputable);
	}

	[Fact]
	public void ANewDelayedEventOrStopDelayAutoPlayCancelsThePendingOne()
	{
		shooterRoot p = Boot();
		EAP_Base1 dejavu = Talk("Dejavu", "Base4_Dejavu"), dejavu2 = Talk("Dejavu2", "Base4_Dejavu2");
		p.WaitAndAutoPlay(dejavu, 1f);
		p.WaitAndAutoPlay(dejavu2, 1f);
		// The second call replaces the first. The final check that Dejavu is never logged covers
		// both cancelled calls.
		Assert.True(Engine.RunUntil(() => !p.isAutoPlaying && Logged(Dejavu2), 6f));
		p.WaitAndAutoPlay(dejavu, 0.5f);
		p.StopDelayAutoPlay();
		Engine.Run(1f);
		Assert.False(Logged(Dejavu));
	}

	[Fact]
	public void KillsAndKeysChecksHandOnOnlyAtTheirGoalAndNotDuringAnotherEvent()
	{
		shooterRoot p = Boot();
		EAP_Base1 sweeped = Talk("Sweeped", "Base4_Dejavu"), gotKey = Talk("GotKey", "Base4_Dejavu2");
		p.checkKills = p.StartCoroutine(p.RepeatCheckKills(3, sweeped));
		p.checkKeys = p.StartCoroutine(p.RepeatCheckKeys(1, gotKey));
		p.kills = 2;
		// Two kills of the three needed: nothing plays in 2 s.
		Engine.Run(2f);
		Assert.False(Logged(Dejavu));
		p.kills = 3;
		// At the third kill, the kills' event plays within 0.6 s.
		Assert.True(Engine.RunUntil(() => Logged(Dejavu), 0.6f));
		p.GetItem((int)theOne.GOCode.randomKeyA);
		Engine.Run(1.5f);
		Assert.False(Logged(Dejavu2));   // the kills' event is still playing
		Assert.True(Engine.RunUntil(() => Logged(Dejavu2), 5f));
		Engine.Run(3f);
		// Each check plays its event only once; nothing replays in the three extra seconds.
		Assert.Single(Engine.log, l => l == Dejavu);
	}

	[Fact]
	public void GatesAndSwitchesChecksHandOnWhenTheLastGateIsGoneOrEnoughSwitchesAreUsed()
	{
		shooterRoot p = Boot();
		MobSpawnGate[] gates = Enumerable.Range(0, 2).Select(i => Node("MobSpawnGate" + i).AddComponent<MobSpawnGate>()).ToArray();
		Transform switchs = Node("Switchs").transform;
		// Three switches under Switchs, at x 20, 40 and 60, each with a collider.
		Object_Switch[] switches = Enumerable.Range(0, 3).Select(i => { GameObject s = Node("Switch" + i, switchs, new Vector3(20 * i + 20, 0, 0)); s.AddComponent<BoxCollider>(); return s.AddComponent<Object_Switch>(); }).ToArray();
		EAP_Base1 clear = Talk("Clear", "Base4_Dejavu"), opened = Talk("Opened", "Base4_Dejavu2");
		p.checkGates = p.StartCoroutine(p.RepeatCheckGates(1f, clear));
		p.StartCoroutine(p.RepeatCheckSwitch(2, opened));
		Object.Destroy(gates[0].gameObject);
		switches[0].Do();
		Engine.Run(2f);
		// One gate of two destroyed and one switch of two needed used: neither event plays.
		Assert.False(Logged(Dejavu) || Logged(Dejavu2));
		Object.Destroy(gates[1].gameObject);
		Assert.True(Engine.RunUntil(() => Logged(Dejavu), 1.1f));
		switches[2].Do();
		// The second switch used brings the count to two; its event is logged after the gates'
		// event has had time to end.
		Assert.True(Engine.RunUntil(() => Logged(Dejavu2), 6f));
	}

	[Fact]
	public void ChatOnlyEventPlaysItsLineRangesOnceWhenThePlayerStepsIn()
	{
		shooterRoot p = Boot();
		GameObject talk = Node("ChatOnlyEvent");
		talk.SetActive(false);
		TriggerAt(talk, p.transform.position);
		talk.AddComponent<StringStore>();
		talk.AddComponent<ChatOnlyEvent>().array = new[] { new Vector2(0, 1), new Vector2(3, 3) };
		talk.SetActive(true);
		Assert.True(Engine.RunUntil(() => p.isAutoPlaying, 0.1f));
		Assert.True(Engine.RunUntil(() => !p.isAutoPlaying, 15f));
		Assert.Equal(new[] { "Chat: Something is here. Let me take a look.", "Chat: Careful. Keep your eyes open.", "Chat: Move on when you are ready." },
			Engine.log.Where(l => l.StartsWith("Chat: ")));
		// The trigger collider is removed after playing, so standing in it again does nothing.
		Assert.Null(talk.GetComponent<BoxCollider>());
		Engine.Run(1f);
		Assert.False(p.isAutoPlaying);
	}

	[Fact]
	public void ASwitchThePlayerStandsOnStartsItsEventOnceAndNotDuringAnother()
	{
		shooterRoot p = Boot();
		EAP_Base1 meet = Talk("Meet", "Base4_Dejavu"), other = Talk("Other", "Base4_Dejavu2");
		other.Do();
		GameObject door = Node("WallDoor");
		BoxCollider box = TriggerAt(door, p.transform.position);
		door.AddComponent<Object_Switch>().EAP = meet;
		Assert.True(Engine.RunUntil(() => !p.isAutoPlaying, 6f));
		// While Other plays, the switch waits. Meet starts within 0.1 s after Other ends, and the
		// switch's box is removed.
		Assert.False(Logged(Dejavu));
		Assert.True(Engine.RunUntil(() => Logged(Dejavu), 0.1f));
		Assert.True(p.externalAutoPlay == meet && box == null);
		Assert.True(Engine.RunUntil(() => !p.isAutoPlaying, 6f));
		Engine.Run(1f);
		// Meet is logged once only.
		Assert.Single(Engine.log, l => l == Dejavu);
	}
}
