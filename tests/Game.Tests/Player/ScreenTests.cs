/*
 * Drives the player's on-screen feedback through shooterRoot's coroutines and Start methods, then
 * reads NGUI labels, sprites and log lines after set amounts of run time. Tap holds a key for one
 * step and releases it for the next, so code watching for a press sees exactly one. Hud fetches a
 * component by its path under a panel. Several tests start a newer message while an older one is
 * still timing out, and check that the newer one owns the widget and is not hidden by the older
 * one's close.
 */
using UnityEngine;
using Xunit;

// P6: the player's screen (shooterRoot.Screen): chat lines typed by TypewriterEffectB, stage titles, tutorial texts,
// pop-up messages, quests, the boss HP set, black and flash screens, the clear menu.
public class ScreenTests : GameTest
{
	static void Tap(KeyCode key = KeyCode.Space)
	{
		InputState.SetKey(key, true);
		Engine.Step();
		InputState.SetKey(key, false);
		Engine.Step();
	}

	static T Hud<T>(NGUIPanel panel, string path) where T : Component { return panel.transform.Find(path).GetComponent<T>(); }

	[Fact]
	public void AChatLineIsTypedLetterByLetterInItsSpeakersColourAndStaysUntilATap()
	{
		shooterRoot player = PlayerKit.Boot();
		// A delay of 0 keeps the line until a tap. At 0.2 s the tagged text is still under 25
		// characters, so typing is under way; after 5 s the full line sits inside the speaker's
		// colour tag.
		player.StartCoroutine(player.Chat("Operator: Move out.", 0f));
		UILabel label = Hud<UILabel>(player.panel__Public, "Chat/Label");
		Engine.Run(0.2f);
		Assert.StartsWith("[00ffff]Operator", label.text);
		Assert.True(label.text.Length < 25);
		Engine.Run(5f);
		Assert.Equal("[00ffff]Operator: Move out.[-]", label.text);
		Assert.True(label.gameObject.activeSelf);
		Tap();
		Assert.False(label.gameObject.activeSelf);
		Assert.Contains("Chat: Operator: Move out.", Engine.log);
	}

	[Fact]
	public void ATapEndsTheTypingANamelessLineGoesOnInTheLastSpeakersColourAndATimedLineGoesByItself()
	{
		shooterRoot player = PlayerKit.Boot();
		// One step lets typing begin; the tap then completes the whole line rather than closing
		// it.
		player.StartCoroutine(player.Chat("Agent: Copy that, moving to the gate now.", 0f));
		UILabel label = Hud<UILabel>(player.panel__Public, "Chat/Label");
		Engine.Step();
		Tap();
		Assert.Equal("[ffffff]Agent: Copy that, moving to the gate now.[-]", label.text);
		// This line has no speaker prefix, so it reuses Agent's colour tag. With delay 1 it is
		// still shown at 1 s and closes by itself within 0.5 s more.
		player.StartCoroutine(player.Chat("Hold it.", 1f));
		Engine.Run(1f);
		Assert.Equal("[ffffff]Hold it.[-]", label.text);
		Assert.True(label.gameObject.activeSelf);
		Assert.True(Engine.RunUntil(() => !label.gameObject.activeSelf, 0.5f));
	}

	[Fact]
	public void TheStageTitleFadesInStaysAndFadesOutAndANewerTitleKeepsItsOwnTime()
	{
		shooterRoot player = PlayerKit.Boot();
		Engine.Run(1f);
		// The timings fit 1 s in, 1 s held and 2 s out: at 1 s the subtitle is opaque, at 3 s the
		// title is 1 s into its fade-out at alpha 0.5, and at 4.1 s it is gone. A non-boss title
		// also sets StartTime to now.
		player.StartCoroutine(player.StageStartComment("Harbor", "The docks", false, 1f, 1f, 2f));
		GameObject title = player.panel__Public.wigets[7], subtitle = player.panel__Public.wigets[8];
		Assert.Equal("Harbor", title.GetComponent<UILabel>().text);
		Assert.Equal("The docks", subtitle.GetComponent<UILabel>().text);
		Assert.Equal(Time.time, (float)player.StartTime);
		Engine.Run(1f);
		Assert.Equal(1f, subtitle.GetComponent<UILabel>().alpha, 2);
		Engine.Run(2f);
		Assert.Equal(0.5f, title.GetComponent<UILabel>().alpha, 1);
		Engine.Run(1.1f);
		Assert.Equal(0f, title.GetComponent<UILabel>().alpha);

		float missionStart = Time.time;
		player.StartCoroutine(player.StageStartComment("A", "a", false, 1f, 1f, 1f));
		Engine.Run(1.5f);
		// The boss title starts 1.5 s into the older title. 1.5 s later it is inside its own 3 s
		// hold at alpha 1, even though the older title's fade-out would be over by then. StartTime
		// keeps the non-boss mission start.
		player.StartCoroutine(player.StageStartComment("Beast", "Boss", true, 0.5f, 3f, 1f));
		Engine.Run(1.5f);
		Assert.Equal("Beast", title.GetComponent<UILabel>().text);
		Assert.Equal(1f, title.GetComponent<UILabel>().alpha);
		Assert.Equal(missionStart, (float)player.StartTime);
	}

	[Fact]
	public void ATutorialTextComesAfterItsDelayHoldsTheGameUntilSkippedAndAnOpenOneStays()
	{
		shooterRoot player = PlayerKit.Boot();
		// The text appears after its 0.5 s delay and pauses the game while open. Setting
		// isSkipTutorialMessage closes it on the next step, even with most of its 10 s left.
		player.StartCoroutine(player.TutorialMessageOn("Drag to aim", 0.5f, 10f));
		GameObject label = player.panel__Public.wigets[0].transform.Find("Label").gameObject;
		Engine.Run(0.4f);
		Assert.False(player.IsPausedByTutorial() || player.panel__Public.wigets[0].activeSelf);
		Engine.Run(0.2f);
		Assert.True(player.IsPausedByTutorial() && label.activeInHierarchy);
		Assert.Equal("Drag to aim", label.GetComponent<UILabel>().text);
		Engine.Run(2f);
		player.isSkipTutorialMessage = true;
		Engine.Step();
		Assert.False(player.IsPausedByTutorial() || label.activeSelf);

		// With both extra flags false, the text does not pause the game and is still shown after
		// its 1 s has passed.
		player.StartCoroutine(player.TutorialMessageOn("Sneak past", 0f, 1f, false, false));
		Engine.Run(1.1f);
		Assert.False(player.IsPausedByTutorial());
		Assert.True(label.activeSelf);
		Assert.Equal("Sneak past", label.GetComponent<UILabel>().text);
	}

	[Fact]
	public void APopUpShowsInItsLevelsColourFadesAndGoesUnlessANewerOneTookOver()
	{
		shooterRoot player = PlayerKit.Boot();
		// Level 2 colours the pop-up red and level 1 yellow. At 1.5 s the first pop-up, given 1 s,
		// is about half faded.
		player.StartPopUpMessage("Alarm!", 1f, 2);
		UILabel popup = Hud<UILabel>(player.panel__Public, "PopUpMessage");
		Assert.Equal("Alarm!", popup.text);
		Assert.Equal(Color.red, popup.color);
		Engine.Run(1.5f);
		Assert.Equal(0.5f, popup.alpha, 1);
		// The newer pop-up restarts at full alpha, stays up past the point where the older one
		// would have closed, then closes itself within 1.5 s.
		player.StartPopUpMessage("Key x1", 1f, 1);
		Assert.Equal(Color.yellow, popup.color);
		Engine.Run(0.6f);
		Assert.True(popup.gameObject.activeSelf);
		Assert.Equal(1f, popup.alpha);
		Assert.True(Engine.RunUntil(() => !popup.gameObject.activeSelf, 1.5f));
	}

	[Fact]
	public void AQuestComesFromTheMainTextAnAccomplishedOneShowsGreenPaysAndClearsUnlessANewOneCame()
	{
		shooterRoot player = PlayerKit.Boot();
		// Quest 0's text comes from the main text table. ClearQuest(50, true) tags the quest
		// green, adds 50 experience and empties the label about 2 s later.
		player.SetQuest(0);
		StringLabel quest = Hud<StringLabel>(player.panel__Play, "Quest");
		Assert.Equal("Quest 0 (EAP_Axis21)", quest.GetComponent<UILabel>().text);
		player.ClearQuest(50, true);
		Assert.Equal("[00ff00]Quest 0 (EAP_Axis21)[-]", quest.text);
		Assert.Equal(50, (int)player.experiencePoint);
		Engine.Run(2.1f);
		Assert.Equal("", quest.text);

		// A quest set inside the 2 s before an accomplished quest's clear must survive that
		// pending clear. ClearQuest with no arguments empties the label at once.
		player.SetQuest("Find the key");
		player.ClearQuest(0, true);
		Engine.Run(1f);
		player.SetQuest("Open the gate");
		Engine.Run(1.5f);
		Assert.Equal("Open the gate", quest.text);
		player.ClearQuest();
		Assert.Equal("", quest.text);
	}

	[Fact]
	public void TheBossHpSetShowsTheBossNameAndAFullBar()
	{
		shooterRoot player = PlayerKit.Boot();
		GameObject set = player.SetUISet_Boss("Azazel");
		Assert.True(set.activeInHierarchy);
		Assert.Equal("Azazel", set.transform.Find("Top/Label_name").GetComponent<UILabel>().text);
		Assert.Equal(1f, set.transform.Find("Top/SpriteFill").GetComponent<UISprite>().fillAmount);
	}

	[Fact]
	public void TheBlackScreenFadesAtItsSpeedAndGoesAtZeroAndAFlashFadesOutAfterItsShowTime()
	{
		shooterRoot player = PlayerKit.Boot();
		// At speed 2, 0.3 s gives about 0.6, inside the checked range, and alpha is exactly 1 by
		// 0.6 s. A target of 0 at speed 4 switches the object off within 0.3 s.
		player.StartBlackScreen(1, 1f, 2f);
		UISprite black = Hud<UISprite>(player.panel__Public, "BlackScreen");
		Engine.Run(0.3f);
		Assert.InRange(black.alpha, 0.55f, 0.7f);
		Engine.Run(0.3f);
		Assert.Equal(1f, black.alpha);
		player.StartBlackScreen(1, 0f, 4f);
		Engine.Run(0.3f);
		Assert.False(black.gameObject.activeSelf);

		// The flash holds alpha 0.5 at first, is between 0.1 and 0.4 by 0.38 s, and disables its
		// GUITexture by 0.68 s.
		player.StartCoroutine(player.FlashScreen());
		GUITexture flash = player.transform.Find("FlashScreen").GetComponent<GUITexture>();
		Engine.Run(0.08f);
		Assert.Equal(0.5f, flash.color.a);
		Engine.Run(0.3f);
		Assert.InRange(flash.color.a, 0.1f, 0.4f);
		Engine.Run(0.3f);
		Assert.False(flash.enabled);
	}

	[Fact]
	public void TheClearMenuShowsTheMissionTimeAndTheCoverFadesInToTheChosenLevel()
	{
		shooterRoot player = PlayerKit.Boot();
		// The zero-time title starts the mission clock, so 1.1 s plus 3.9 s of run time reads 0:05
		// on the clear menu.
		player.StartCoroutine(player.StageStartComment("Room", "", false, 0f, 0f, 0f));
		player.StartCoroutine(player.OffScreenOff());
		Engine.Run(1.1f);
		Assert.False(player.screenCover.gameObject.activeSelf);
		Engine.Run(3.9f);
		player.StartCoroutine(player.ClearMenuWait(false));
		UILabel time = Hud<UILabel>(player.panel__Public, "ClearMenu/Label");
		Assert.Equal("0:05", time.text);
		// R closes the menu. The 1 s cover fade that follows is near 0.5 at 0.5 s, then loads
		// PlayRoom.
		Tap(KeyCode.R);
		Assert.False(time.transform.parent.gameObject.activeSelf);
		string loaded = null;
		Engine.LevelLoaded += level => loaded = level;
		player.StartOffScreenOn(1f);
		Engine.Run(0.5f);
		Assert.Equal(0.5f, player.screenCover.alpha, 1);
		Assert.True(Engine.RunUntil(() => loaded != null, 0.6f));
		Assert.Equal("PlayRoom", loaded);

		loaded = null;
		// With the flag true, a Space tap leads the cover fade to load Stage0 instead.
		player.StartCoroutine(player.ClearMenuWait(true));
		Tap();
		player.StartOffScreenOn(1f);
		Assert.True(Engine.RunUntil(() => loaded != null, 1.1f));
		Assert.Equal("Stage0", loaded);
	}
}
