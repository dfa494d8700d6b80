/*
 * Each test opens one stage through StageHelper.Open and adds any level objects its start event
 * looks up by name. It then runs frames until the event's chat, quest or spawn shows in the log.
 * Log lines are matched whole, and their indices check the order in which the event writes them.
 * The player's position, pose and flags are read once the event reaches that point.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static StageHelper;

// Each stage script's start event, opened as `dotnet run --project Start -- <Stage>` opens it (Scene.StartStage), with the
// level objects the event looks up, reaching its first chat, quest or spawn.
public class EAP_Base1Tests : GameTest
{
	[Fact]
	public void Base1StartWalksThePlayerInThenChatsAndHandsBackTheControl()
	{
		Open("Base_001");
		shooterRoot p = Scene.Player;
		// Runs for up to 20 s, until the player is on stage with control given back.
		Assert.True(Engine.RunUntil(() => p.isOnStage && !p.isAutoPlaying, 20f));
		int title = LogIndex("Stage: Stage title (Base1 0) / Base1_Start subtitle (Base1 1)");
		// The stage title comes before the first chat, and the first chat before the one with
		// entry 4.
		Assert.True(title >= 0 && title < LogIndex("Chat: Base1_Start chat (Base1 2)"));
		Assert.True(LogIndex("Chat: Base1_Start chat (Base1 2)") < LogIndex("Chat: Base1_Start chat (Base1 4)"));
		Assert.True(p.transform.position.x < -1.5f && p.transform.position.z > 0.7f);   // along (-2, 0, 1) from the start point
		Assert.True(p.isInputable);
		Assert.True(NoException());
	}
}

public class EAP_Lab1Tests : GameTest
{
	[Fact]
	public void Stage010StartLandsThePlayerThenChatsAndSetsTheQuest()
	{
		Open("Stage010");
		shooterRoot p = Scene.Player;
		// The landing action starts within 3 s, before any chat is logged.
		Assert.True(Engine.RunUntil(() => p.playingActionName == "Landing", 3f));
		Assert.False(Logged("Chat: Stage010Start chat (Lab1 2)"));
		Assert.True(Engine.RunUntil(() => Logged("Quest: Quest 9 (EAP_Lab1)"), 15f));
		// The last start chat comes before the quest.
		Assert.True(LogIndex("Chat: Stage010Start chat (Lab1 4)") < LogIndex("Quest: Quest 9 (EAP_Lab1)"));
		Assert.True(p.isOnStage);
	}
}

public class EAP_Lab2Tests : GameTest
{
	[Fact]
	public void Stage013StartWalksThePlayerAlongItsDirectionThenSetsTheQuest()
	{
		Open("Stage013");
		shooterRoot p = Scene.Player;
		Vector3 start = p.transform.position;
		Assert.True(Engine.RunUntil(() => Logged("Quest: Quest 14 (EAP_Lab2)"), 15f));
		Assert.True(LogIndex("Chat: Stage013Start chat (Lab2 3)") < LogIndex("Quest: Quest 14 (EAP_Lab2)"));
		Vector3 walked = p.transform.position - start;
		// The walk covers about 2 m, within 5° of the direction (1, 0, 2).
		Assert.InRange(walked.magnitude, 1.5f, 2.5f);
		Assert.True(Vector3.Angle(walked, new Vector3(1, 0, 2)) < 5f);
		Assert.True(p.isOnStage);
	}
}

public class EAP_Axis21Tests : GameTest
{
	[Fact]
	public void Axis21StartSneaksThePlayerInFromItsPlaceThenChats()
	{
		Open("Stage1-1");
		shooterRoot p = Scene.Player;
		Engine.Run(1f);
		// After 1 s the player is still exactly at (25, -8, -10), in sneak mode.
		Assert.Equal(new Vector3(25, -8, -10), p.transform.position);
		Assert.True(p.isSneakMode);
		Assert.True(Engine.RunUntil(() => Logged("Chat: Axis21_1a chat (Axis21 2)"), 8f));
		// By the first chat, sneak mode is off, the animator code is 310, and the player has moved
		// more than 2 m.
		Assert.False(p.isSneakMode);
		Assert.Equal(310, p.codeNumberOfAnimator);
		Assert.True(Vector3.Distance(p.transform.position, new Vector3(25, -8, -10)) > 2f);
	}
}

public class EAP_HarborTests : GameTest
{
	[Fact]
	public void Harbor1StartSetsTheQuestBeforeItsChats()
	{
		Open("Harbor1");
		shooterRoot p = Scene.Player;
		Assert.True(Engine.RunUntil(() => Logged("Chat: Harbor1Start chat (Harbor 2)"), 8f));
		// The quest is set before the first chat, with the player at (-11.5, -11) on the ground
		// plane and not yet on stage.
		Assert.True(LogIndex("Quest: Quest 5 (EAP_Harbor)") >= 0 && LogIndex("Quest: Quest 5 (EAP_Harbor)") < LogIndex("Chat: Harbor1Start chat (Harbor 2)"));
		Assert.Equal(new Vector2(-11.5f, -11f), new Vector2(p.transform.position.x, p.transform.position.z));
		Assert.False(p.isOnStage);
	}

	[Fact]
	public void TheDashTutorialPlaysWhenPressingTowardFindsAMobInDashReach()
	{
		Open("Harbor1");
		shooterRoot p = Scene.Player;
		// Skips the autoplay so the start event ends quickly.
		p.isAutoPlayVerySkipping = true;
		EAP_Harbor tutorial = Event<EAP_Harbor>("DashTutorial", "Tutorial_DashAttack");
		Assert.True(Engine.RunUntil(() => p.isOnStage && !p.isAutoPlaying, 15f));
		// A stopped zombie 1.7 m ahead along +z, turned 180° to face the player.
		ActionKit.StoppedZombie(p.transform.position + new Vector3(0f, 0f, 1.7f), 180f);
		InputState.SetKey(KeyCode.W, true);
		// W is held for two steps before the tutorial event is played.
		Engine.Step();
		Engine.Step();
		tutorial.Do();
		Assert.True(Engine.RunUntil(() => Logged("Tutorial: Tutorial_DashAttack tutorial message (Tutorial 11)"), 3f));
	}
}

public class EAP_Harbor2Tests : GameTest
{
	[Fact]
	public void Harbor4StartResetsTheKillsAndChatsFromTheDesertTexts()
	{
		Open("Harbor4");
		shooterRoot p = Scene.Player;
		// The KillCounter is set to 5 so that the start event's reset to 0 can be seen.
		p.KillCounter = 5;
		Assert.True(Engine.RunUntil(() => Logged("Chat: Harbor4Start chat (Desert1 2)"), 8f));
		Assert.True(Logged("Stage: Stage title (Desert1 0) / Harbor4Start subtitle (Desert1 1)"));
		Assert.Equal(0, (int)p.KillCounter);
		// At that chat, the event still holds control.
		Assert.True(p.isAutoPlaying && !p.isInputable);
	}
}

public class EAP_FactoryTests : GameTest
{
	/// <summary>
	/// Counts the JustSpawn and StartRepeatSpawn messages that the start event sends to each
	/// spawner.
	/// </summary>
	public class EAP_FactoryTestsSpawner : MonoBehaviour { public int spawns, repeats; void JustSpawn() { spawns++; } void StartRepeatSpawn() { repeats++; } }

	[Fact]
	public void Factory1StartShowsTheSurvivorsThenStartsTheSpawnersAndTheKillCount()
	{
		Open("Factory1");
		Transform mobs = GameObject.Find("MobsManager").transform;
		// Four spawners, MobSpawnerRepeatA to D, under the stage's MobsManager.
		var spawners = "ABCD".Select(c => Node("MobSpawnerRepeat" + c, mobs).AddComponent<EAP_FactoryTestsSpawner>()).ToArray();
		Event<EAP_Factory>("Clear", "Factory1Clear");
		Assert.True(Engine.RunUntil(() => Logged("Quest: Quest 8 (EAP_Factory)"), 40f));
		Assert.True(LogIndex("Chat: Factory1Start chat (Factory 11)") < LogIndex("Boss HP: Survivors"));
		Assert.Equal(6, VictimBot.lifeCount);
		// Six survivors, shown as 6/6.
		Assert.Equal("6/6", VictimBot.myHPUILabel.text);
		// Each spawner gets exactly one message of each kind.
		Assert.All(spawners, s => Assert.Equal((1, 1), (s.spawns, s.repeats)));
		// The kill check coroutine is running.
		Assert.NotNull(Scene.Player.checkKills);
		Assert.True(NoException());
	}
}

public class EAP_Up1Tests : GameTest
{
	[Fact]
	public void Up001StartShowsOnlyTheGroundLevelsAndWaitsForTheKey()
	{
		Open("Up001");
		Event<EAP_Up1>("GotKey", "GotKey01");
		GameObject[] levels = new[] { "Level0", "Level1", "Level2", "Level3", "Level4", "TopFloor", "BlackPlane" }.Select(n => Node(n)).ToArray();
		Assert.True(Engine.RunUntil(() => Scene.Player.isOnStage, 10f));
		Assert.True(Logged("Chat: Up001_Start chat (Up1 2)"));
		// Only Level0 and Level1 stay active; the other five are hidden.
		Assert.Equal(new[] { true, true, false, false, false, false, false }, levels.Select(l => l.activeSelf));
		// One key is required and the key check is running.
		Assert.Equal(1, Scene.Player.mustHaveKeysCount);
		Assert.NotNull(Scene.Player.checkKeys);
		Assert.True(NoException());
	}
}

public class EAP_MainFrame1Tests : GameTest
{
	[Fact]
	public void Frame001StartChatsAndAKeyPickedMeanwhileOpensTheClearAfterIt()
	{
		Open("Frame001");
		Event<EAP_MainFrame1>("GotKey", "GotKey01");
		BoxCollider clear = Node("Clear").AddComponent<BoxCollider>();
		// Clear starts disabled, so its enabling is what the test waits for.
		clear.enabled = false;
		GameObject notClear = Node("NotClear");
		Assert.True(Engine.RunUntil(() => Logged("Chat: Frame001Start chat (MainFrame1 2)"), 8f));
		Scene.Player.GetItem((int)theOne.GOCode.randomKeyA);
		// A key picked during the start: for 3 s Clear stays off while the start plays, then turns
		// on within 10 more seconds.
		Assert.False(Engine.RunUntil(() => clear.enabled, 3f));   // the start is still playing
		Assert.True(Engine.RunUntil(() => clear.enabled, 10f));
		Assert.True(Scene.Player.isOnStage);
		// NotClear is deactivated once Clear opens.
		Assert.False(notClear.activeSelf);
		Assert.True(NoException());
	}
}

public class EAP_Abyss1Tests : GameTest
{
	[Fact]
	public void Abyss1StartPlaysThePlayersPosesAroundTheFirstChats()
	{
		Open("Abyss001");
		shooterRoot p = Scene.Player;
		Assert.True(Engine.RunUntil(() => Logged("Chat: Abyss1_Start chat (Abyss1 2)"), 5f));
		// Pose 300 at the first chat, then 301 within 5 s. The second chat only follows pose 301.
		Assert.Equal(300, p.codeNumberOfAnimator);
		Assert.True(Engine.RunUntil(() => p.codeNumberOfAnimator == 301, 5f));
		Assert.False(Logged("Chat: Abyss1_Start chat (Abyss1 3)"));
		Assert.True(Engine.RunUntil(() => Logged("Chat: Abyss1_Start chat (Abyss1 3)"), 2f));
	}
}

public class EAP_RandomTests : GameTest
{
	[Fact]
	public void RandomDungeonStartWaitsForTheGeneratedStartPointThenPutsThePlayerThere()
	{
		Open("RandomDungeon");
		GameObject startPoint = Node("playerStartPoint");
		Engine.Run(1f);
		// While the start point stays where it was created, no stage title is logged within 1 s.
		Assert.DoesNotContain(Engine.log, l => l.StartsWith("Stage: "));
		startPoint.transform.position = new Vector3(10, 0, 5);
		Assert.True(Engine.RunUntil(() => Scene.Player.isOnStage, 5f));
		Assert.True(Logged("Stage: Stage title (RandomStage 0) / Abyss floor 1"));
		// Once the start point is moved to (10, 0, 5), the player is placed within 3 m of it.
		Assert.True(Vector3.Distance(Scene.Player.transform.position, startPoint.transform.position) < 3f);
		Assert.True(NoException());
	}
}

public class EAP_DesertTests : GameTest
{
	[Fact]
	public void Desert001StartHidesTheDronesThenChats()
	{
		Open("Desert001");
		GameObject[] drones = Enumerable.Range(1, 3).Select(i => Node("Mob_Drone" + i)).ToArray();
		Assert.True(Engine.RunUntil(() => Logged("Chat: Desert001_Start chat (Desert1 35)"), 5f));
		Assert.True(Logged("Stage: Stage title (Desert1 33) / Desert001_Start subtitle (Desert1 34)"));
		// All three drones are deactivated by the time of the first chat.
		Assert.All(drones, d => Assert.False(d.activeSelf));
		Assert.True(NoException());
	}
}
