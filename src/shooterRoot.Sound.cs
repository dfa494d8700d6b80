using UnityEngine;
using System.Collections;

// The stage's music clips come from the object "BGM" (BGMsource.BGM[]) and play on myAudio_BGM.
// Every fade takes a new count_BGMFadeIn: a fade that sees a newer count stops where it is.
public partial class shooterRoot {

	public void StartBGMFadeIn(int bgmIndex, float fadeTime, float volume)
	{
		StartCoroutine(BGMFadeIn(bgmIndex, fadeTime, volume));
	}

	public IEnumerator BGMFadeIn(int bgmIndex, float fadeTime, float volume)
	{
		// The byte count wraps after 255, so a fade is only fooled if exactly 256 newer fades
		// start while it runs.
		byte myCount = ++count_BGMFadeIn;
		AudioClip[] clips = GameObject.Find("BGM").GetComponent<BGMsource>().BGM;

		if(myAudio_BGM.clip != clips[bgmIndex]){
			// the music left is remembered, to go on from there when it is asked for again
			int leftBGM = System.Array.IndexOf(clips, myAudio_BGM.clip);
			float leftTime = myAudio_BGM.time;
			myAudio_BGM.Stop();
			myAudio_BGM.clip = clips[bgmIndex];
			// Music resumes only when going back to the clip that played just before.
			myAudio_BGM.time = bgmIndex == previousBGM ? previousBGMTime : 0;
			previousBGM = leftBGM;
			previousBGMTime = leftTime;
		}
		if(!myAudio_BGM.isPlaying){
			// A fresh start fades in from silence; music already playing fades from its current
			// volume.
			myAudio_BGM.volume = 0;
			myAudio_BGM.Play();
		}

		float fromVolume = myAudio_BGM.volume;
		// With fadeTime 0 the volume is set at once.
		for(float f = 0; f < fadeTime; f += Time.deltaTime){
			if(myCount != count_BGMFadeIn)
				yield break;
			myAudio_BGM.volume = Mathf.Lerp(fromVolume, volume, f / fadeTime);
			yield return null;
		}
		if(myCount == count_BGMFadeIn)
			myAudio_BGM.volume = volume;
	}

	public void StartBGMFadeOut(float time)
	{
		StartCoroutine(BGMFadeOut(time));
	}

	IEnumerator BGMFadeOut(float time)
	{
		byte myCount = ++count_BGMFadeIn;
		float fromVolume = myAudio_BGM.volume;
		for(float f = 0; f < time; f += Time.deltaTime){
			if(myCount != count_BGMFadeIn)
				yield break;
			myAudio_BGM.volume = Mathf.Lerp(fromVolume, 0, f / time);
			yield return null;
		}
		if(myCount != count_BGMFadeIn)
			yield break;
		myAudio_BGM.volume = 0;
		myAudio_BGM.Stop();
	}

	// the player's effect sound, from volume to volume in a second
	public IEnumerator SoundFade(float from, float to)
	{
		for(float f = 0; f < 1; f += Time.deltaTime){
			myAudio_effect.volume = Mathf.Lerp(from, to, f);
			yield return null;
		}
		myAudio_effect.volume = to;
	}
}
