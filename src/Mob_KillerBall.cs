/*
 * Runs a spinning turret mob that activates when it starts hostile or the player comes within 6
 * units. Two coroutines then start. One spins the body and lamp. The other fires phase balls
 * forward and backward in turn while onFire is set. Update turns firing off beyond 8 units and
 * back on within 8, and the gap between 6 and 8 acts as hysteresis. On death, an explosion that
 * follows the ball is spawned before the base death runs.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
public class Mob_KillerBall : Mob
{
	private float m_fAttackCurrTime;
	private float m_fAttackAgoTime = 0.8f;
	private shooterRoot shrt;
	private bool isActivated;
	
	private bool onFire;
	public GameObject phaseBall0;
	public GameObject Lamp;
	private float timeTo_shoot;

	protected override void Start()
	{
		// shooterRoot is cached before the base start because Update reads it every frame.
		shrt = theOne.oneThis.oneShooterRoot;
		// 가슴 맞추도록 해줌
		transform.position += Vector3.up * 1f;
		
		base.Start();
		myMobType = MobType.KillerBall;
		
		preciseTimeToTurnSight = Random.Range(2.1f, 5.1f);
		
		if (isInitiallyHostile)
		{
			
			isActivated = true;
			StartCoroutine("onActivated");
			StartCoroutine("RepeatFire");

		}
	}
	
	protected override void SetParameter (int level)
	{
		hitPointMax = (ObscuredFloat)(100 + (10 * level));
		
		damageMin = 100;
		damageRandom = 10;
		
		// At level 10 the evasion rate is 0.1 + 0.1 = 0.2.
		evasionRate = (ObscuredFloat)(0.1f + (0.01f * level));
		
		range_limit = 7;
		range_normal = 6;
		range_attack = 4;
		range_close = 0.4f;
		fCheckMeleeRange = 1f;
		helpRange = 6.0f;
		experiencePoint = 50 + (level * 10);
		
		bSpuerArmor = true;
	
		base.SetParameter(level);
	}
	
	void Update ()
	{
		UpdateFront();
		
		if (!isActivated)
		{
			
			// Activation is one-way in this class, and onFire stays false until the next frame
			// finds the player within 8 units.
			if (shrt.DistanceToPlayer(transform.position) < 6f)
			{
				isActivated = true;
				StartCoroutine("onActivated");
				StartCoroutine("RepeatFire");
			}
			
		}
		else if (shrt.DistanceToPlayer(transform.position) > 8f)
		{
			if (onFire)
			{
				// The clip plays once when the player leaves the 8-unit range while firing is on.
				audio.PlayOneShot(audioClips[2]);
				onFire = false;
			}
		}
		else
			onFire = true;
		
		UpdateBack();
	}
	
	IEnumerator onActivated()
	{
		// The body turns at 120 degrees per second and the lamp four times faster, at 480. The
		// loop ends once hit points reach zero.
		float berserkRotateSpeed = 120;
		
		if (Lamp != null)
		{
			Lamp.SetActive(true);
		}
			
		audio.PlayOneShot(audioClips[2]);
		
		while(isActivated)
		{
			transform.Rotate(Vector3.up, berserkRotateSpeed * Time.deltaTime);
			if (Lamp != null)
			{
				Lamp.transform.Rotate(Vector3.up, berserkRotateSpeed * Time.deltaTime * 4f);
			}
			if ((float)hitPoint <= 0)
			{
				yield break;
			}

			yield return null;
		}
	}
	
	IEnumerator RepeatFire()
	{
		// Each loop fires forward, waits 0.1 s, then fires backward and waits again. That gives
		// ten balls per second while onFire holds.
		while(isActivated)
		{
			if (onFire)
				ShootPhaseBall(true, 10f, 2f, 0.4f);
			yield return new WaitForSeconds(0.1f);
			
			if (onFire)
				ShootPhaseBallBack(true, 10f, 2f, 0.4f);
			
			if ((float)hitPoint <= 0)
			{
				yield break;
			}

			yield return new WaitForSeconds(0.1f);
		}
	}
	
	void ShootPhaseBall(bool isSlow, float firstSpeed, float secondSpeed, float duration)
	{
		GameObject go = (GameObject)Instantiate(phaseBall0, transform.position, transform.rotation);
		go.name = go.name + " noAffect";
		ProjectileBall Projectilescript = go.GetComponent<ProjectileBall>();
		Projectilescript.speed = firstSpeed;
		Projectilescript.speedB = secondSpeed;
		Projectilescript.changeDuration = duration;
		
		PhaseBall Phasescript = go.GetComponent<PhaseBall>();
		// Each ball deals the flat damageMin of 100, and damageRandom is not applied here.
		Phasescript.damage = (float)damageMin;
		go.SetActive(true);
	}
	void ShootPhaseBallBack(bool isSlow, float firstSpeed, float secondSpeed, float duration)
	{
		GameObject go;
		Quaternion back;
		
		// The backward shot keeps only the yaw, turned 180 degrees, so any pitch or roll of the
		// body is dropped.
		back = Quaternion.Euler(0, transform.eulerAngles.y - 180, 0);
		
		go = (GameObject)Instantiate(phaseBall0, transform.position, back);
		
		go.name = go.name + " noAffect";
		ProjectileBall Projectilescript = go.GetComponent<ProjectileBall>();
		Projectilescript.speed = firstSpeed;
		Projectilescript.speedB = secondSpeed;
		Projectilescript.changeDuration = duration;
		
		PhaseBall Phasescript = go.GetComponent<PhaseBall>();
		Phasescript.damage = (float)damageMin;
		go.SetActive(true);
	}
	
	protected override IEnumerator HitDie(int ragdollCode, Vector3 pushDirection, AudioClip audioClip)
	{
		GameObject Kboom = (GameObject)Instantiate(one.effects[3], transform.position + Vector3.up * 0.5f, one.effects[3].transform.rotation);
		// The explosion follows the dying ball at half a unit above its pivot.
		Kboom.GetComponent<SimpleFollow>().theTarget = transform;
		Kboom.GetComponent<SimpleFollow>().offset = Vector3.up * 0.5f;
		Explosion Explosion = Kboom.GetComponent<Explosion>();
		Explosion.Set(
			0, 
			5f,
			50f,
			100f,
			1f,
			0.5f,
			1f,
			0.6f,
			false, 
			3f);
		Kboom.SetActive(true);
		Explosion.StartWarnAndDoIt();
		// The base death runs as its own coroutine, so this one ends at once and does not wait for
		// it.
		StartCoroutine(base.HitDie(ragdollCode, pushDirection, audioClip));
		
		yield break;
	}
}
