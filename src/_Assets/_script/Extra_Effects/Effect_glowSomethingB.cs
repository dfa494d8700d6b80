/*
 * Drives a glowing particle effect and a pulsing artifact through several public coroutines, DoIt
 * to DoItF, plus the switch DoItE. Start registers the component on the shooter root found through
 * the "theOne" object. The Repeat loops are started and stopped by string name, so the string
 * forms of StartCoroutine and StopCoroutine must stay paired. Every pulse goes through
 * MakeShockWave and HeartBeatArtifact. While isGlowing is true, Update jitters the particle start
 * colour.
 */
using UnityEngine;
using System.Collections;

public class Effect_glowSomethingB : MonoBehaviour 
{
	theOne one;
	Color theColor;
	bool isGlowing;
	
	public GameObject explodingOne;
	public GameObject explodingTwo;
	public Leviathan_breakpoint breakpoint;
	
	public GameObject effect_shockWave0;
	public AudioClip[] audioClips;
	public Transform artifactTransform;
	
	void Start()
	{
		// This needs a scene object named "theOne" that carries a theOne component, or the next
		// line throws.
		one = GameObject.Find("theOne").GetComponent<theOne>();
		// Stores this component on the shooter root so that code holding that root can reach it.
		one.oneShooterRoot.effect_glowSomething = this;
	}
	
	public IEnumerator DoIt()
	{
		// The string form is needed because DoItB starts Repeat by name, and a by-name coroutine
		// can only be stopped by name.
		StopCoroutine("Repeat");
		one.oneShooterRoot.mustCloseCoroutine = true;
		
		// Ramps the particles over about 0.3 s of frame time. At f = 0.1 the size is 10.2 and the
		// rate is 140, and near the end they approach 30.2 and 340.
		float f = 0;
		while(f < 0.3f)
		{
			particleSystem.startSize = 0.2f + f * 100;
			particleSystem.emissionRate = 40 + f * 1000;
			yield return null;
			f += Time.deltaTime;
		}
		
		StartCoroutine(one.oneShooterRoot.FlashScreenB(2));
		
		// kills is zeroed both before and after KillAll and StartHit, so whatever those calls add
		// does not remain.
		one.oneShooterRoot.kills = 0;
		one.oneMobsManager.KillAll();
		one.oneShooterRoot.StartHit(Vector3.zero, 0, 0, 0);
		one.oneShooterRoot.kills = 0;
		one.oneShooterRoot.panel_GameOverMenu.wigets[2].SetActive(false);
		// Passing false stops emission on this system only, not its children, and particles
		// already emitted live out their time.
		particleSystem.Stop(false);
		isGlowing = false;
		
		// The 5-second delay gives already emitted particles time to finish before the object is
		// destroyed.
		yield return new WaitForSeconds(5);
		if(this.gameObject != null)
			GameObject.Destroy(this.gameObject);
	}
	
	/// <summary>
	/// Plays one strong pulse: a vibration, a heartbeat, two shockwaves 0.1 s apart, then a flash
	/// and a shake. Two seconds later it starts the endless Repeat loop, which DoItE(0) or DoIt
	/// stops.
	/// </summary>
	public IEnumerator DoItB()
	{
		StartCoroutine(VibrateArtifact(0.5f, 0.1f));
		StartCoroutine(HeartBeatArtifact(0.1f, 10, 6));
		MakeShockWave(0.5f, 10);
		yield return new WaitForSeconds(0.1f);
		MakeShockWave(0.5f, 10);
		yield return new WaitForSeconds(0.2f);
		StartCoroutine(one.oneShooterRoot.FlashScreenB(0.5f));
		StartCoroutine(one.oneShooterRoot.ShakeScreen(1, 0.3f));
		yield return new WaitForSeconds(2);
		StartCoroutine("Repeat");	
	}
	
	/// <summary>
	/// Grows the particles for 0.8 s after a 0.8 s delay, to a size of about 5.0 and a rate of
	/// about 88. It then spawns an explosion 2 units up, plays clip 0, fades the sound, flashes and
	/// blacks the screen, and destroys itself after 1 s.
	/// </summary>
	public IEnumerator DoItC()
	{
		yield return new WaitForSeconds(0.8f);
		float f = 0;
		while(f < 0.8f)
		{
			particleSystem.startSize = 0.2f + f * 6;
			particleSystem.emissionRate = 40 + f * 60;
			yield return null;
			f += Time.deltaTime;
		}
		
		// A clone keeps the active state of its template, so it is switched on explicitly.
		GameObject effect_explosion = Instantiate(one.effects[0], transform.position + Vector3.up * 2, Quaternion.identity) as GameObject;
		effect_explosion.SetActive(true);
		
		audio.PlayOneShot(audioClips[0]);
		yield return new WaitForSeconds(0.1f);
		
		StartCoroutine(one.oneShooterRoot.SoundFade(0, 1));
		yield return new WaitForSeconds(0.3f);
		
		one.oneShooterRoot.StartFlashScreenC(5, 1);
		one.oneShooterRoot.StartBlackScreen(1, 1, 1);
		
		particleSystem.Stop(false);
		yield return new WaitForSeconds(1);
		GameObject.Destroy(this.gameObject);
	}
	
	public IEnumerator DoItD()
	{
		// BreakIt runs on this component, so destroying this object a second later also ends that
		// coroutine if it is still running.
		StartCoroutine(breakpoint.BreakIt());		
		yield return new WaitForSeconds(1);
		GameObject.Destroy(this.gameObject);
	}
	
	/// <summary>
	/// Code 0 ends Repeat, 1 starts RepeatB and 2 swaps RepeatB for RepeatC. Code 1 does not stop
	/// anything, so calling it twice runs two RepeatB loops side by side.
	/// </summary>
	public void DoItE(byte codeNumber)
	{
		switch(codeNumber)
		{
		case 0:
			StopCoroutine("Repeat");
			break;
			
		case 1:
			StartCoroutine("RepeatB");
			break;
			
		case 2:
			StopCoroutine("RepeatB");
			StartCoroutine("RepeatC");
			break;
		
		default:
			
			Debug.Log("error");
			break;
		}
	}
	
	/// <summary>
	/// Works like DoItB but without the vibration, with a much smaller heartbeat and a shorter
	/// flash. It ends by starting RepeatF, which StopItF ends by name.
	/// </summary>
	public IEnumerator DoItF()
	{
		StartCoroutine(HeartBeatArtifact(0.01f, 10, 6));
		MakeShockWave(0.5f, 10);
		yield return new WaitForSeconds(0.1f);
		MakeShockWave(0.5f, 10);
		yield return new WaitForSeconds(0.2f);
		StartCoroutine(one.oneShooterRoot.FlashScreenB(0.2f));
		StartCoroutine(one.oneShooterRoot.ShakeScreen(1, 0.3f));
		yield return new WaitForSeconds(2);
		StartCoroutine("RepeatF");	
	}
	
	public IEnumerator StopItF()
	{
		StopCoroutine("RepeatF");
		yield return new WaitForSeconds(0.1f);
	}
		
	
	IEnumerator Repeat()
	{
		while(true)
		{
			StartCoroutine(VibrateArtifact(1, 0.1f));
			
			// Random.Range with ints excludes the maximum, giving 1 to 3. It is drawn again at
			// every condition check, so the pulse count is not a single fixed draw.
			for(int i = 0; i < Random.Range(1, 4); ++i)
			{
				MakeShockWave(0.5f, Random.Range(10, 15));
				StartCoroutine(HeartBeatArtifact(0.1f, 12, 12));
				audio.PlayOneShot(audioClips[1], 0.4f);
				yield return new WaitForSeconds(Random.Range(0.2f, 0.4f));
			}
			// With int arguments the pause is a whole number of seconds from 2 to 6.
			yield return new WaitForSeconds(Random.Range(2, 7));
		}
	}
		
	IEnumerator RepeatB()
	{
		while(true)
		{
			StartCoroutine(one.oneShooterRoot.ShakeScreen(0.01f, 1));
			
			for(int i = 0; i < Random.Range(3, 6); ++i)
			{
				MakeShockWave(0.5f, 15);
				StartCoroutine(HeartBeatArtifact(0.2f, 12, 12));
				audio.PlayOneShot(audioClips[1], 0.8f);
				yield return new WaitForSeconds(0.2f);
			}
			yield return new WaitForSeconds(Random.Range(0.4f, 2.1f));
		}
	}
	
	IEnumerator RepeatC()
	{
		while(true)
		{
			StartCoroutine(one.oneShooterRoot.ShakeScreen(0.1f, 2));
			
			// A fixed 5 pulses of 0.2 s each, with no real pause between rounds, so a round
			// restarts about once a second.
			for(int i = 0; i < 5; ++i)
			{
				MakeShockWave(0.5f, 15);
				StartCoroutine(HeartBeatArtifact(0.4f, 12, 12));
				audio.PlayOneShot(audioClips[1], 1);
				yield return new WaitForSeconds(0.2f);
			}
			yield return new WaitForSeconds(0);
		}
	}
	
	IEnumerator RepeatF()
	{
		while(true)
		{
			for(int i = 0; i < Random.Range(1, 4); ++i)
			{
				MakeShockWave(0.5f, Random.Range(10, 15));
				StartCoroutine(HeartBeatArtifact(0.01f, 12, 12));
				audio.PlayOneShot(audioClips[1], 0.4f);
				yield return new WaitForSeconds(Random.Range(0.2f, 0.4f));
			}
			yield return new WaitForSeconds(Random.Range(2, 7));
		}
	}
	
	void MakeShockWave(float timeMax, float scaleMax)
	{
		// Reading renderer.material gives the clone its own material instance, so the alpha change
		// does not touch the template.
		GameObject effect_shockWave = Instantiate(effect_shockWave0, transform.position, effect_shockWave0.transform.rotation) as GameObject;
		Color color = effect_shockWave.renderer.material.GetColor("_TintColor");
		color.a = 0.2f;
		effect_shockWave.renderer.material.SetColor("_TintColor", color);
		// Both values are set before activation so that Effect_shockWave.Start reads them. It
		// takes the 0.2 alpha as its peak, because its alphaMaxB defaults to -1.
		effect_shockWave.GetComponent<Effect_shockWave>().timeMax = timeMax;
		effect_shockWave.GetComponent<Effect_shockWave>().scaleMax = scaleMax;
		effect_shockWave.SetActive(true);
	}
	
	IEnumerator VibrateArtifact(float duration, float power)
	{		
		Vector3 firstPosition = artifactTransform.position;
		float f = duration;
		while(f > 0)
		{
			// The offset shrinks linearly, from full power at the start to zero as f reaches 0.
			// The position is then restored to where it was captured.
			artifactTransform.position = firstPosition + Random.insideUnitSphere * power * f / duration;
			yield return null;
			f -= Time.deltaTime;
		}
		artifactTransform.position = firstPosition;			
	}
	
	IEnumerator HeartBeatArtifact(float size, float speedA, float speedB)
	{
		Vector3 firstScale = artifactTransform.localScale;
		// Grows by size over about 1/speedA seconds, then shrinks back over about 1/speedB
		// seconds. With 10 and 6 that is roughly 0.1 s up and 0.17 s down.
		for(float f = 0; f < 1; f += speedA * Time.deltaTime)
		{
			artifactTransform.localScale = firstScale + Vector3.one * size * f;
			yield return null;
		}
		for(float f = 1; f > 0; f -= speedB * Time.deltaTime)
		{
			artifactTransform.localScale = firstScale + Vector3.one * size * f;
			yield return null;
		}
		artifactTransform.localScale = firstScale;
	}
	
	void Update()
	{
		if(isGlowing)	
		{
			theColor = particleSystem.startColor;
			
			// Each channel drifts by up to 110 × deltaTime per frame, and nothing here clamps it.
			theColor.r += Random.Range(-1.1f, 1.1f) * 100 * Time.deltaTime;
			theColor.g += Random.Range(-1.1f, 1.1f) * 100 * Time.deltaTime;
			theColor.b += Random.Range(-1.1f, 1.1f) * 100 * Time.deltaTime;
			
			particleSystem.startColor = theColor;
		}
	}
}
