/*
 * Checks the boot scene. The core objects and the player survive a stage load, while the boot
 * level's own objects are replaced. The splash gate ends after about 8 s or on a key press. The
 * saved options then load, and the licence check runs; it fails here and leaves the splash up.
 */
using UnityEngine;
using Xunit;

// The boot: the first scene as Start builds it (Scene.BuildBoot).
public class theOneTests : GameTest
{
	[Fact]
	public void TheCoreStaysAcrossALevelLoadWhileTheLevelsObjectsAreReplaced()
	{
		Scene.BuildBoot();
		theOne one = Scene.One;
		shooterRoot player = Scene.Player;
		MobsManager bootMobs = one.oneMobsManager;
		GameObject gate = GameObject.Find("DownloadObb");
		Scene.StartStage("Factory1");
		Assert.True(one != null && Scene.One == one && Scene.Player == player);
		Assert.True(one.oneUIRoot != null && one.MainCamera != null && GameObject.Find("theOne/TextDatas/Factory") != null);
		// The boot's MobsManager is destroyed and the stage brings its own.
		Assert.True(bootMobs == null && one.oneMobsManager != null);
		Assert.True(gate == null && GameObject.Find("SplashScreen") == null);
		Make<GoToOtherStage>("GoToOtherStage");   // a level reached through the core stays
		Engine.Step();
		// The GoToOtherStage object does not change the loaded level.
		Assert.Equal("Factory1", Application.loadedLevelName);
	}
}

public class DownloadObbTests : GameTest
{
	[Fact]
	public void TheSplashWaitsThenTheSavedOptionsLoadAndTheLicenceIsRefused()
	{
		// A saved language code of 1 is read back as English.
		PlayerPrefs.SetInt("LanguageCode", 1);
		PlayerPrefs.Save();
		Scene.BuildBoot();
		shooterRoot player = Scene.Player;
		GameObject gate = GameObject.Find("DownloadObb");
		Engine.Run(7.9f);
		Assert.False(player.StartPatch);
		// The gate is removed between 7.9 and 8.1 s after boot.
		Assert.True(Engine.RunUntil(() => gate == null, 0.2f));
		Assert.True(player.StartPatch);
		Assert.Equal("English", player.LanguageName);
		Assert.Equal("1.0", PlayerPrefs.GetString("VersionNumber"));   // a save of another version is written again
		Engine.Run(2f);
		Assert.False(player.Valid);
		Assert.False(player.LicenseCheck);
		Assert.Equal("Stage0", Application.loadedLevelName);
		Assert.True(player.SplashScreen != null);   // without a licence nothing goes on from the splash
	}

	[Fact]
	public void AKeyEndsTheSplashWait()
	{
		Scene.BuildBoot();
		Engine.Step();
		// A Space press one step after boot ends the wait on the next step.
		InputState.SetKey(KeyCode.Space, true);
		Engine.Step();
		Assert.True(Scene.Player.StartPatch);
		Assert.True(GameObject.Find("DownloadObb") == null);
	}
}
