/*
 * Tests PvPBot in an offline PvP match built by Match. A bot spawns away from the player, hunts
 * and shoots him, and loses lives to his shots. The PvPScore board tracks lives, kills and the
 * win, and PvPBotsManager keeps the list of live bots. Both are reached through their static
 * oneThis. ShootOutALife is the shared way of taking a life: it fires until that side's score
 * drops.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class PvPBotTests : GameTest
{
	/// <summary>
	/// Makes a RandomStage tile prefab, with one named child when one is given.
	/// </summary>
	static GameObject Tile(string name, string child = null)
	{
		GameObject tile = Engine.CreatePrefab(name);
		if (child != null) MobKit.Node(child, tile.transform);
		return tile;
	}

	// The offline PvP match as its scene holds it: the players' names and levels (set when the match is chosen), the
	// app's player data (JAManager), the score board (PvPScore with a label for each side) and the bots' list
	// (PvPBotsManager), the arena (a 10 x 10 RandomStage maze about the player, with its fog), and the bots by name,
	// each with its nav agent, body, aim point and fog renderers (their SBPCs and name labels come from the boot scene).
	static PvPBot[] Match(shooterRoot player, params string[] botNames)
	{
		// There is one name and level per side, and a bot's nickname is name:level, so side 2
		// gives "Alpha:4".
		player.pvpNames = new[] { "Kali", "Ally", "Alpha", "Bravo" };
		player.pvpLevels = new[] { 3, 2, 4, 5 };
		new GameObject("JAManager").AddComponent<JAManager>();
		GameObject board = new GameObject("PvPScore");
		// The board stays inactive until its four labels exist, so PvPScore and PvPBotsManager
		// start with them set.
		board.SetActive(false);
		PvPScore score = board.AddComponent<PvPScore>();
		score.labels = new UILabel[4];
		for (int i = 0; i < 4; i++) score.labels[i] = MobKit.Node("Score" + i, board.transform, typeof(UILabel)).GetComponent<UILabel>();
		board.AddComponent<PvPBotsManager>();
		board.SetActive(true);

		new GameObject("triggerExit");
		GameObject arena = new GameObject("PvPArena");
		arena.SetActive(false);
		arena.transform.position = new Vector3(-18f, 0f, 18f);
		MobKit.Node("FOWSystem", arena.transform).SetActive(false);
		RandomStage stage = arena.AddComponent<RandomStage>();
		stage.floor0 = Tile("floor", "light");
		stage.wall0 = Tile("wall");
		stage.wall_0 = Tile("wall_");
		stage.door0 = Tile("door");
		stage.blackRoof0 = Tile("blackRoof", "NavMeshObstacle");
		// The level-scaled settings are private to the match setup and are set by field name. Each
		// gets base 10, divide 10 and max 10, but only mapSizeClass gets a minimum of 10; the
		// others may go down to 0.
		foreach (string f in new[] { "mapSizeClass", "machinesClass", "mobs1Class", "mobs2Class", "gatesClass" })
			typeof(RandomStage).GetField(f).SetValue(stage, new RandomStage.Class_SetByLevel { abase = 10, divide = 10, min = f == "mapSizeClass" ? 10 : 0, max = 10 });

		PvPBot[] bots = new PvPBot[botNames.Length];
		for (int i = 0; i < botNames.Length; i++)
		{
			GameObject go = new GameObject(botNames[i]);
			go.transform.parent = arena.transform;
			go.AddComponent<NavMeshAgent>();
			GameObject body = MobKit.Node("ShootableObject body", go.transform, typeof(Rigidbody), typeof(CapsuleCollider), typeof(ShootableObject));
			body.layer = Scene.Layer.Shootable;
			body.transform.localPosition = Vector3.up;
			body.rigidbody.isKinematic = true;
			// myShotMaster points hits on the body at the bot's root object.
			body.GetComponent<ShootableObject>().myShotMaster = go;
			MobKit.Node("AimPointOfMob", go.transform, typeof(AimPointOfMob));
			MobKit.Node("Fog", go.transform, typeof(FOWRenderers));
			bots[i] = go.AddComponent<PvPBot>();
			// Only a bot named PvPBotFriend is on the player's side.
			bots[i].isFriend = botNames[i] == "PvPBotFriend";
		}
		arena.SetActive(true);
		return bots;
	}

	// the player's shots reach the bot's body until it loses a life (its side's score drops)
	static void ShootOutALife(PvPBot bot, int side)
	{
		int lives = PvPScore.oneThis.scores[side];
		// The loop makes up to 400 hits, one per step, and stops at the first drop. If 400 hits
		// are not enough, the assertion below fails.
		for (int i = 0; i < 400 && PvPScore.oneThis.scores[side] == lives; i++)
		{
			bot.transform.Find("ShootableObject body").GetComponent<ShootableObject>().SendHitByGun(Scene.Player.mySBPC.myGun_R);
			Engine.Step();
		}
		Assert.Equal(lives - 1, PvPScore.oneThis.scores[side]);
	}

	[Fact]
	public void AnEnemyBotComesInFarHuntsAndShootsThePlayerAndShotDownScoresHisKillAndComesBack()
	{
		shooterRoot player = MobKit.Boot();
		PvPBot bot = Match(player, "PvPBotA")[0];
		// The bot counts as placed once it leaves the origin, and it must then be at least 10 m
		// from the player.
		Assert.True(Engine.RunUntil(() => bot.transform.position != Vector3.zero, 1f));
		Assert.True(Vector3.Distance(bot.transform.position, player.transform.position) >= 10f);
		Assert.Equal("Alpha:4", bot.myNickName);
		Assert.True(Engine.RunUntil(() => bot.myTarget == player.transform, 20f));
		Assert.True(Engine.RunUntil(() => player.ImHit > 0, 5f));
		Assert.InRange(((float)player.hitPointMax - (float)player.hitPoint) / player.ImHit, 75f, 141f);	// either gun, 108 give or take 32

		// Labels read kills / lives: the player's side shows 1 kill and 3 lives, and Alpha's side
		// shows 0 kills and 2 lives left.
		ShootOutALife(bot, 2);
		Assert.Equal(1, PvPScore.oneThis.kills[0]);
		Assert.Equal("1 / 3", PvPScore.oneThis.labels[0].text);
		Assert.Equal("0 / 2", PvPScore.oneThis.labels[2].text);
		Assert.Equal("[00FF00]Player[-] killed [FF0000]Alpha:4[-] (1)", player.panel__Public.transform.Find("PopUpMessage").GetComponent<UILabel>().text);
		// The body is hidden while the bot is down and must be back within 4.5 s.
		Assert.False(bot.transform.Find("ShootableObject body").gameObject.activeSelf);
		Assert.True(Engine.RunUntil(() => bot.transform.Find("ShootableObject body").gameObject.activeSelf, 4.5f));
	}

	[Fact]
	public void WhenTheLastEnemyLosesItsLastLifeTheMatchIsWonAndTheBotLeavesTheList()
	{
		shooterRoot player = MobKit.Boot();
		PvPBot[] bots = Match(player, "PvPBotFriend", "PvPBotA");
		Engine.Step();
		Assert.Equal(2, PvPBotsManager.oneThis.allPvPBots.Length);
		// With side 3 at 0, Alpha is the last enemy, so its three lives decide the match.
		PvPScore.oneThis.scores[3] = 0;	// Bravo is out already
		for (int life = 0; life < 3; life++)
		{
			ShootOutALife(bots[1], 2);
			// After each of the first two losses the bot has to respawn before it can be shot
			// again.
			if (life < 2) Assert.True(Engine.RunUntil(() => bots[1].transform.Find("ShootableObject body").gameObject.activeSelf, 4.5f));
		}
		Engine.Step();
		Assert.StartsWith("WIN  Kali:3  kills 3", player.panel__Public.transform.Find("PopUpMessage").GetComponent<UILabel>().text);
		GameObject go = bots[1].gameObject;
		// The winning bot's object goes within 4.1 s, and one more step leaves only the friend on
		// the list.
		Assert.True(Engine.RunUntil(() => go == null, 4.1f));
		Engine.Step();
		Assert.Equal(new[] { bots[0] }, PvPBotsManager.oneThis.allPvPBots);
	}

	[Fact]
	public void ABotShotDownInTheFirstStepsOfItsDashStaysOutOfTheFightUntilItComesBack()
	{
		shooterRoot player = MobKit.Boot();
		PvPBot bot = Match(player, "PvPBotA")[0];
		Assert.True(Engine.RunUntil(() => bot.myTarget == player.transform, 20f));
		// hitPoint is private and is set by reflection, so the bot goes down at once during the
		// dash it is then sent into.
		typeof(PvPBot).GetField("hitPoint", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(bot, 1f);
		bot.SendMessage("StartDashAttack");
		ShootOutALife(bot, 2);
		Engine.Run(1f);
		// A second after going down, the private chase, shoot and turn flags are all still off.
		foreach (string flag in new[] { "isChase", "canShoot", "isUpdateRotation" })
			Assert.False((bool)typeof(PvPBot).GetField(flag, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(bot));
		Assert.True(Engine.RunUntil(() => bot.transform.Find("ShootableObject body").gameObject.activeSelf, 3.5f));
	}
}
