/*
 * Plays stage music by index and effect clicks through the player's two audio sources, then reads
 * their volume, playback time and recorded one-shots after set run times. Each music clip resumes
 * where it was left, and a fade started later takes over from one still running.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// P7: the player's sound (shooterRoot.Sound): the stage music of "BGM" faded in and out on myAudio_BGM, the effect sounds
// on myAudio_effect.
public class SoundTests : GameTest
{
	[Fact]
	public void TheStageMusicFadesInToItsVolumeAndFadesOutToSilence()
	{
		shooterRoot player = PlayerKit.Boot();
		// Index 0 loads BGM0 and fades to 0.8 over 2 s, so about 0.4 at 1 s. The 1 s fade-out is
		// near 0.4 at 0.5 s and ends at 0 with playback stopped.
		player.StartBGMFadeIn(0, 2f, 0.8f);
		Assert.Equal("BGM0", player.myAudio_BGM.clip.name);
		Assert.True(player.myAudio_BGM.isPlaying);
		Engine.Run(1f);
		Assert.Equal(0.4f, player.myAudio_BGM.volume, 1);
		Engine.Run(1.1f);
		Assert.Equal(0.8f, player.myAudio_BGM.volume);
		player.StartBGMFadeOut(1f);
		Engine.Run(0.5f);
		Assert.Equal(0.4f, player.myAudio_BGM.volume, 1);
		Engine.Run(0.6f);
		Assert.Equal(0f, player.myAudio_BGM.volume);
		Assert.False(player.myAudio_BGM.isPlaying);
	}

	[Fact]
	public void MusicAskedForAgainGoesOnWhereItWasLeftAndANewerFadeStopsTheOlder()
	{
		shooterRoot player = PlayerKit.Boot();
		player.StartBGMFadeIn(0, 1f, 1f);
		Engine.Run(10f);
		// BGM1 starts from 0, while returning to BGM0 5 s later resumes at the 10 s where it
		// stopped.
		player.StartBGMFadeIn(1, 1f, 1f);
		Assert.Equal("BGM1", player.myAudio_BGM.clip.name);
		Assert.Equal(0f, player.myAudio_BGM.time, 1);
		Engine.Run(5f);
		player.StartBGMFadeIn(0, 1f, 1f);
		Assert.Equal("BGM0", player.myAudio_BGM.clip.name);
		Assert.Equal(10f, player.myAudio_BGM.time, 1);

		Engine.Run(1.1f);
		// The fade-in is started 1 s into a 2 s fade-out. If the fade-out kept running, the music
		// would end silent; instead it settles at 0.7 and keeps playing.
		player.StartBGMFadeOut(2f);
		Engine.Run(1f);
		player.StartCoroutine(player.BGMFadeIn(0, 0.5f, 0.7f));
		Engine.Run(1.5f);
		Assert.Equal(0.7f, player.myAudio_BGM.volume);
		Assert.True(player.myAudio_BGM.isPlaying);
	}

	[Fact]
	public void TheEffectSoundFadesBetweenItsVolumesInASecond()
	{
		shooterRoot player = PlayerKit.Boot();
		// Going from 1 to 0.2 in one second gives 0.6 at 0.5 s.
		player.StartCoroutine(player.SoundFade(1f, 0.2f));
		Engine.Run(0.5f);
		Assert.Equal(0.6f, player.myAudio_effect.volume, 1);
		Engine.Run(0.6f);
		Assert.Equal(0.2f, player.myAudio_effect.volume);
	}

	[Fact]
	public void TheMenuKeyClicksOnTheEffectSourceAndPausesTheStageTillPressedAgain()
	{
		shooterRoot player = PlayerKit.Boot();
		// On stage, the menu key plays player16 once and sets timeScale to 0. A second press plays
		// it again and restores 1.
		player.isOnStage = true;
		InputState.SetKey(KeyCode.Escape, true);
		Engine.Step();
		Assert.Equal(new[] { "player16" }, player.myAudio_effect.oneShots.Select(shot => shot.Key.name));
		Assert.Equal(0f, Time.timeScale);
		InputState.SetKey(KeyCode.Escape, false);
		Engine.Step();
		InputState.SetKey(KeyCode.Escape, true);
		Engine.Step();
		Assert.Equal(2, player.myAudio_effect.oneShots.Count);
		Assert.Equal(1f, Time.timeScale);
	}
}
