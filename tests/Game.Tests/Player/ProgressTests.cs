/*
 * Checks the player's progress from a boot that has reached the splash gate's PatchData, so the
 * options and the save are loaded first. It covers levels and experience, the abyss score, item
 * pick-ups, achievements and scores without online services, the PlayerPrefs save across boots and
 * versions, and the option and yes/no panels. Panels are built inactive, with their UILabel fields
 * filled through reflection by children named after each field, and are activated only then.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// P8: the player's progress (shooterRoot.Progress): experience and levels, abyss score, items, achievements and the
// leaderboard with no Steam and no Google sign-in, the save in PlayerPrefs, the options screen and the yes/no box.
public class ProgressTests : GameTest
{
	// the boot up to the splash gate's PatchData, which loads the options and the progress (a key skips the splash)
	static shooterRoot Booted()
	{
		Scene.BuildBoot();
		shooterRoot player = Scene.Player;
		Engine.Step();
		// Return is held only until StartPatch is set, which must happen within 0.1 s, then
		// released so it does not count as input later.
		InputState.SetKey(KeyCode.Return, true);
		Assert.True(Engine.RunUntil(() => player.StartPatch, 0.1f));
		InputState.SetKey(KeyCode.Return, false);
		return player;
	}

	static T Part<T>(GameObject parent, string name) where T : Component
	{
		var go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go.AddComponent<T>();
	}

	[Fact]
	public void ExperienceRaisesTheLevelAsOftenAsItReachesShowsItPlaysTheSoundAndIsSaved()
	{
		shooterRoot player = Booted();
		// From level 1, 1250 points pay 200, 300 and 400 for three levels and leave 350 of the 500
		// the next level needs, so the bar is at 0.7. Each level adds 15 hit points and 2 gun
		// damage, and the level-up sound plays and the save is written.
		player.GetExperiencePoint(1250);
		Assert.Equal(4, (int)player.theLevel);
		Assert.Equal(1250 - 200 - 300 - 400, (int)player.experiencePoint);
		Transform top = player.panel__Play.transform.Find("UISet_Player/Top");
		Assert.Equal("4", top.Find("Label_Lv").GetComponent<UILabel>().text);
		Assert.Equal(350f / 500f, top.Find("SpriteFill_Exp").GetComponent<UISprite>().fillAmount, 3);
		Assert.Equal("player9", player.myAudio_effect.oneShots.Last().Key.name);
		Assert.Equal(1000f + 15f * 4, (float)player.hitPointMax);
		Assert.Equal(100f + 2f * 4, (float)player.mySBPC.myGun_L.damageMin);
		Assert.Equal(4, PlayerPrefs.GetInt("Save1.theLevel"));
		Assert.Equal(350, PlayerPrefs.GetInt("Save1.experiencePoint"));

		// At 98, a huge gain stops at level 99 with the points cleared and the level-max
		// achievement saved; experience gained after that is dropped.
		player.theLevel = 98;
		player.GetExperiencePoint(100000);
		Assert.Equal(99, (int)player.theLevel);
		Assert.Equal(0, (int)player.experiencePoint);
		Assert.Equal(1, PlayerPrefs.GetInt("Achievement.LevelMaxCode0"));
		player.GetExperiencePoint(500);
		Assert.Equal(0, (int)player.experiencePoint);
	}

	[Fact]
	public void TheAbyssScoreCountsOnlyInTheAbyss()
	{
		shooterRoot player = Booted();
		player.myScoreLabel = Part<StringLabel>(player.panel__Play.gameObject, "Score");
		// Outside the Abyss game mode the score stays 0; inside it, 5 and 7 add up to 12 and the
		// label shows it.
		player.GetAbyssScore(5);
		Assert.Equal(0, (int)player.AbyssScore);
		player.GameMode = shooterRoot.ENUMgameMode.Abyss;
		player.GetAbyssScore(5);
		player.GetAbyssScore(7);
		Assert.Equal(12, (int)player.AbyssScore);
		Assert.Equal("12", player.myScoreLabel.text);
	}

	[Fact]
	public void ASpawnedItemIsThrownBeforeItCanBeTakenAndTakingItHealsWithAComment()
	{
		shooterRoot player = Booted();
		var item = new GameObject("HealthKit");
		item.SetActive(false);
		item.AddComponent<Rigidbody>();
		item.AddComponent<SphereCollider>().enabled = false;
		ItemSpawn spawn = item.AddComponent<ItemSpawn>();
		spawn.itemCode = (int)theOne.GOCode.HealthKit;
		// Once activated, the item is thrown 1.1 to 1.4 upward and 0.2 across, turned to face the
		// throw; it cannot be taken until its collider comes on between 0.7 and 0.8 s.
		item.SetActive(true);
		Engine.Step();
		Vector3 throw_ = item.rigidbody.velocity;
		Assert.InRange(throw_.y, 1.1f, 1.4f);
		Assert.Equal(0.2f, new Vector3(throw_.x, 0f, throw_.z).magnitude, 2);
		Assert.True(Vector3.Angle(item.transform.forward, new Vector3(throw_.x, 0f, throw_.z)) < 1f);
		Engine.Run(0.7f);
		Assert.False(item.collider.enabled);
		Engine.Run(0.1f);
		Assert.True(item.collider.enabled);

		player.hitPoint = 300f;
		// At level 1 the maximum is 1015, so the kit heals half of it: 300 becomes 807.5 and the
		// message shows 507. Taking the kit destroys the item.
		spawn.Do();
		Engine.Step();
		Assert.Equal(300f + 1015f / 2, (float)player.hitPoint);
		Assert.Equal("Health Kit +507", player.panel__Public.transform.Find("PopUpMessage").GetComponent<UILabel>().text);
		Assert.Equal("player9", player.myAudio_effect.oneShots.Last().Key.name);
		Assert.True(spawn == null && item == null);
	}

	[Fact]
	public void AtStageClearTheItemsLeftAreTakenOneByOneAndEachGivesItsOwnThing()
	{
		shooterRoot player = Booted();
		player.bulletsCount = 100;
		int grenades = player.grenadesCount;
		var codes = new[] { theOne.GOCode.randomKeyA, theOne.GOCode.itemCaseC, theOne.GOCode.itemCaseD, theOne.GOCode.none };
		foreach (theOne.GOCode code in codes) Make<ItemSpawn>(code.ToString()).itemCode = (int)code;
		// Within 2 s the four items give one key, one grenade and 150 bullets between them, the
		// sound plays three times, and none of them is left.
		player.StartCoroutine(player.GetAllItems());
		Engine.Run(2f);
		Assert.Equal(1, (int)player.haveKeysCount);
		Assert.Equal("1/0", player.panel__Play.transform.Find("Keys").GetComponent<UILabel>().text);
		Assert.Equal(grenades + 1, (int)player.grenadesCount);
		Assert.Equal(250, (int)player.bulletsCount);
		Assert.Equal(3, player.myAudio_effect.oneShots.Count(shot => shot.Key.name == "player9"));
		Assert.Equal(new ItemSpawn[0], Object.FindObjectsOfType<ItemSpawn>());
	}

	[Fact]
	public void AchievementsAndScoresAreKeptInTheSaveAndTheRefusingGooglePlayIsOnlyToldOfWholeSteps()
	{
		shooterRoot player = Booted();
		Assert.False(player.GoogleLoggedIn);
		// Signed out, the achievement and the best score go only to PlayerPrefs, and nothing is
		// logged as not reported.
		player.UnlockAchievementById(player.Achievement.StageHiddenCode[13]);
		player.SubmitScore(1234);
		Assert.Equal(1, PlayerPrefs.GetInt("Achievement.StageHiddenCode13"));
		Assert.Equal(1234, PlayerPrefs.GetInt("Save1.AbyssBestScore"));
		Assert.DoesNotContain(Engine.log, l => l.Contains("not reported"));

		// With the sign-in flag set but no service, each unlock and score is logged as not
		// reported. Steps are saved as they come, 0.8 after four of 0.2, and logged only when a
		// whole step is passed, as from 0.8 to 1.2.
		player.GoogleLoggedIn = true;
		player.UnlockAchievementById("A");
		player.SubmitScore(99);
		for (int i = 0; i < 4; i++) player.IncrementAchievementById("K", 0.2f);
		Assert.Equal(0.8f, PlayerPrefs.GetFloat("AchievementSteps.K"), 3);
		player.IncrementAchievementById("K", 0.4f);
		Assert.Equal(new[] { "Achievement not reported: A", "Score not reported: 99", "Achievement steps not reported: K" },
			Engine.log.Where(l => l.Contains("not reported")));
	}

	[Fact]
	public void TheProgressSavedIsLoadedAtTheNextBootAndAnOptionsSaveLeavesTheProgressAlone()
	{
		shooterRoot player = Booted();
		player.Damage = 2;
		player.theLevel = 12;
		player.LanguageCode = 3;
		// Saving with true keeps level 12 and Damage 2; the later false save does not keep Damage
		// 9 but does write language code 1.
		player.PlayerPrefsSave(true);
		player.Damage = 9;
		player.LanguageCode = 1;
		player.PlayerPrefsSave(false);

		Engine.Reset();
		player = Booted();
		// After the reboot the hit points are 1000 + 15 × 12 = 1180 and the gun damage is (100 +
		// 24) × 1.2.
		Assert.Equal(12, (int)player.theLevel);
		Assert.Equal(1000f + 15f * 12, (float)player.hitPoint);
		Assert.Equal((100f + 2f * 12) * 1.2f, (float)player.mySBPC.myGun_R.damageMin, 3);
		Assert.Equal("English", player.LanguageName);
	}

	[Fact]
	public void ASaveOfAnotherVersionIsLoadedWithinLimitsAndWrittenAgainInThisOne()
	{
		// A save from version 0.9 in slot 2: the stage limit 80 is brought down to 46, and Damage
		// 3 and graphic option 1 are applied. The save is then written again as version 1.0, with
		// slot 2's level filled in as 1.
		PlayerPrefs.SetString("VersionNumber", "0.9");
		PlayerPrefs.SetInt("SaveIndex", 2);
		PlayerPrefs.SetInt("Save2.StageLimit", 80);
		PlayerPrefs.SetInt("Save2.Damage", 3);
		PlayerPrefs.SetInt("GraphicOption", 1);
		PlayerPrefs.Save();
		shooterRoot player = Booted();
		Assert.Equal(46, (int)player.StageLimit);
		Assert.Equal(3, (int)player.Damage);
		Assert.Equal(1, QualitySettings.GetQualityLevel());
		Assert.Equal("1.0", PlayerPrefs.GetString("VersionNumber"));
		Assert.Equal(46, PlayerPrefs.GetInt("Save2.StageLimit"));
		Assert.Equal(1, PlayerPrefs.GetInt("Save2.theLevel"));
	}

	[Fact]
	public void TheOptionsScreenShowsTheAppliedOptionsInThePlayersLanguageTable()
	{
		PlayerPrefs.SetInt("GraphicOption", 1);
		PlayerPrefs.SetInt("TextureSize", 0);
		PlayerPrefs.SetInt("LanguageCode", 2);
		PlayerPrefs.SetInt("OnlineService", 0);
		PlayerPrefs.SetInt("UseOnlineSave", 0);
		shooterRoot player = Booted();
		var menu = new GameObject("OptionMenu");
		menu.SetActive(false);
		UIOptionPanel options = menu.AddComponent<UIOptionPanel>();
		foreach (var field in typeof(UIOptionPanel).GetFields().Where(f => f.FieldType == typeof(UILabel)))
			field.SetValue(options, Part<UILabel>(menu, field.Name));
		options.OnlineSaveBox = Part<UISprite>(menu, "OnlineSaveBox");
		// On activation the panel fills its labels from the applied options; a later quality
		// change is read back into GraphicOption and the label on the next frame.
		menu.SetActive(true);
		Engine.Step();
		Assert.Equal("1.0", options.Version.text);
		Assert.Equal("High", options.Texture.text);
		Assert.Equal("Medium", options.Quality.text);
		Assert.Equal("Japanese", options.Language.text);
		Assert.Equal("Offline", options.UseGoogle.text);
		Assert.Equal(0.2f, options.OnlineSaveBox.alpha);
		Assert.Equal("Off", options.OnlineSave.text);
		QualitySettings.SetQualityLevel(3);
		Engine.Step();
		Assert.Equal(3, (int)player.GraphicOption);
		Assert.Equal("Lowest", options.Quality.text);
	}

	[Fact]
	public void TheYesNoBoxHoldsTheMenuKeyUntilAnsweredAndHidesWhenItsAnswerIsRead()
	{
		shooterRoot player = Booted();
		player.isOnStage = true;
		var box = new GameObject("ResetCheck");
		box.SetActive(false);
		UICheckBoxPanel check = box.AddComponent<UICheckBoxPanel>();
		foreach (var field in typeof(UICheckBoxPanel).GetFields().Where(f => f.FieldType == typeof(UILabel)))
			field.SetValue(check, Part<UILabel>(box, field.Name));
		// Setting up the box opens one menu level; while the box is open the menu key does not
		// pause the game and the result stays 0.
		check.SetUp("Reset", "Erase the save?", true);
		Engine.Step();
		Assert.Equal("Erase the save?", check.MainText.text);
		Assert.Equal(1, player.MenuDepth);
		player.ButtonMOn();
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(0, check.GetResult());
		Assert.True(box.activeSelf);
		// Yes closes that level, hides the box and answers 1; No, after the box is shown again,
		// answers 2.
		check.Button_Yes();
		Assert.Equal(0, player.MenuDepth);
		Assert.Equal(1, check.GetResult());
		Assert.False(box.activeSelf);
		check.Show();
		check.Button_No();
		Assert.Equal(2, check.GetResult());
	}
}
