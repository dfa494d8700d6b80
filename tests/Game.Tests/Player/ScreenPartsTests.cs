/*
 * Checks three HUD building blocks, on a booted player or on bare game objects: panel fades
 * through StartFadeNGUIPanel, read back as UIPanel alpha or child widget alpha; SpotSprite
 * latching, colour, pulse and shuttle effects; and the two text stores that hand out lines by
 * table or by object name. Each test moves time on with Engine.Run or Engine.Step and then asserts
 * what that much time should have produced.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// P6: the HUD's parts: NGUIPanel fades, SpotSprite highlights, and the text stores (StringStore_Google, StringStore).
public class NGUIPanelTests : GameTest
{
	[Fact]
	public void APanelFadesOutAndSwitchesOffWhenAskedAndAFadeInSwitchesItOnFirst()
	{
		shooterRoot player = PlayerKit.Boot();
		NGUIPanel play = player.panel__Play;
		UIPanel ui = play.GetComponent<UIPanel>();
		// The third argument true means the panel switches itself off at the end. Halfway through
		// the 0.5 s fade to 0, the alpha is near 0.5 and the panel is still active. By 0.55 s in
		// all, it is off.
		play.StartFadeNGUIPanel(0f, 0.5f, true);
		Engine.Run(0.25f);
		Assert.Equal(0.5f, ui.alpha, 1);
		Assert.True(play.gameObject.activeSelf);
		Engine.Run(0.3f);
		Assert.False(play.gameObject.activeSelf);
		// A fade-in must reactivate the panel at once, before any time passes.
		play.StartFadeNGUIPanel(1f, 0.5f);
		Assert.True(play.gameObject.activeSelf);
		Engine.Run(0.2f);
		// This zero-length fade to 0.5 is started 0.2 s into the 0.5 s fade-in and takes over from
		// it. Another 0.5 s later the alpha is still exactly 0.5, not 1.
		play.StartFadeNGUIPanel(0.5f, 0f);
		Engine.Run(0.5f);
		Assert.Equal(0.5f, ui.alpha);
	}

	[Fact]
	public void WithoutAUIPanelEachWidgetKeepsItsOwnShareOfTheAlpha()
	{
		// Without a UIPanel, the fade scales each child widget against the alpha it started with.
		NGUIPanel panel = Make<NGUIPanel>("panel_Plain");
		var dim = new GameObject("Dim").AddComponent<UISprite>();
		dim.transform.parent = panel.transform;
		dim.alpha = 0.8f;
		// With zero duration, target 0.5 times the widget's 0.8 gives 0.4 at once. Fading back to
		// 1 restores 0.8, not 1.
		panel.StartFadeNGUIPanel(0.5f, 0f);
		Assert.Equal(0.4f, dim.alpha, 3);
		panel.StartFadeNGUIPanel(1f, 0.3f);
		Engine.Run(0.4f);
		Assert.Equal(0.8f, dim.alpha, 3);
	}
}

public class SpotSpriteTests : GameTest
{
	[Fact]
	public void TheSpotSticksToItsTargetChangesColourPulsesAndShuttlesAndComesBackWhenStopped()
	{
		shooterRoot player = PlayerKit.Boot();
		SpotSprite spot = player.panel__Public.transform.Find("SpotSprite_spotA").GetComponent<SpotSprite>();
		UISprite sprite = spot.GetComponent<UISprite>();
		spot.gameObject.SetActive(true);
		spot.EnableSprite(false);
		Assert.False(sprite.enabled);
		Transform target = new GameObject("Switch").transform;
		target.position = new Vector3(3f, 0f, 0f);
		// Latching copies the target's position immediately, and a step carries the spot to x 5
		// with the target. After StopLatchTo, moving the target to zero leaves the spot at x 5.
		spot.StartLatchTo(target);
		Assert.Equal(target.position, spot.transform.position);
		target.position = new Vector3(5f, 0f, 0f);
		Engine.Step();
		spot.StopLatchTo();
		target.position = Vector3.zero;
		Engine.Step();
		Assert.Equal(new Vector3(5f, 0f, 0f), spot.transform.position);

		// Over this 0.4 s change, green is near 0.5 at 0.2 s and the colour is exactly red once
		// time is up.
		spot.StartChangeFunction("ChangeColor", 1f, 0f, 0f, 1f, 0.4f, false);
		Engine.Run(0.2f);
		Assert.Equal(0.5f, sprite.color.g, 1);
		Engine.Run(0.25f);
		Assert.Equal(Color.red, sprite.color);
		// With the last flag true and zero duration, the change lands before any step. An alpha
		// argument of -0.5 on full red gives 0.5, so the values act as an offset added to the
		// current colour.
		spot.StartChangeFunction("ChangeColor", 0f, 0f, 0f, -0.5f, 0f, true);
		Assert.Equal(new Color(1f, 0f, 0f, 0.5f), sprite.color);

		Vector3 scale = spot.transform.localScale;
		spot.StartSpotEffect();
		Engine.Run(0.26f);
		Assert.Equal(1.1f, spot.transform.localScale.x / scale.x, 2);
		spot.StopSpotEffect();
		Assert.Equal(scale, spot.transform.localScale);

		// Shuttling from (5,0,0) toward (5,4,0): the height is 1.8 to 2.3 at 0.25 s and 4 at 0.6
		// s. StopShuttleEffect puts the spot back where it began.
		spot.StartShuttleEffect(new Vector3(5f, 4f, 0f), 0.5f, 0.2f, 0.2f);
		Engine.Run(0.25f);
		Assert.InRange(spot.transform.position.y, 1.8f, 2.3f);
		Engine.Run(0.35f);
		Assert.Equal(4f, spot.transform.position.y);
		spot.StopShuttleEffect();
		Assert.Equal(new Vector3(5f, 0f, 0f), spot.transform.position);
	}
}

public class StringStoreTests : GameTest
{
	[Fact]
	public void ATableGivesTheLinesInThePlayersLanguageColumnOrTheFirstAndAMissingOneIsReported()
	{
		// The file name matches the store object's name, which is how a table is found, as the
		// NoTable case shows. The finally block deletes the file even if an assertion fails.
		string table = Path.Combine(AppContext.BaseDirectory, "TextDatas", "StringStoreTestsTable.txt");
		// The second row has one column and an escaped \n, which the store must turn into a real
		// line break.
		File.WriteAllLines(table, new[] { "Korean\tEnglish", "Only one\\nline two" });
		try
		{
			shooterRoot player = PlayerKit.Boot();
			var store = new GameObject("StringStoreTestsTable").AddComponent<StringStore_Google>();
			Assert.Equal(new[] { "Korean", "Only one\nline two" }, store.strings());
			// Language 1 reads the second column; a row lacking it falls back to its first column.
			player.LanguageCode = 1;
			Assert.Equal(new[] { "English", "Only one\nline two" }, store.strings());
			Assert.Equal("Lowest", GameObject.Find("TextDatas/MainText").GetComponent<StringStore_Google>().strings()[43]);
			// A missing table yields an empty array plus a logged error, not an exception.
			Assert.Empty(new GameObject("NoTable").AddComponent<StringStore_Google>().strings());
			Assert.Contains(Engine.log, line => line.StartsWith("Error: StringStore_Google: no text table 'NoTable'"));
		}
		finally { File.Delete(table); }
	}

	[Fact]
	public void AChatStoreGivesTheLinesOfItsObjectsName()
	{
		// Lines are looked up by the object's name; an unknown name gives an empty array and a log
		// error.
		Assert.Equal("Something is here. Let me take a look.", Make<StringStore>("ChatOnlyEvent").strings()[0]);
		Assert.Empty(Make<StringStore>("NoChat").strings());
		Assert.Contains(Engine.log, line => line.StartsWith("Error: StringStore: no lines for 'NoChat'"));
	}
}
