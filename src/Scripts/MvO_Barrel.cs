/*
 * A physics barrel that reacts to bumps, gunfire and blasts. Hits subtract from a hit-point pool
 * that HealMe refills by one every 0.4 s, up to 30. For explosive types, the first hit creates and
 * arms an Explosion that follows the barrel, and a later hit that takes the pool to zero or below
 * sets it off at once. An explosion hit runs ForceUp, which launches the barrel, sets isBurning so
 * Update slowly tints it red, attaches a following flame and, after a random wait, arms its own
 * explosion if none exists yet. ExplodedNow grounds the flame, or removes it, and then destroys
 * the barrel.
 */
using UnityEngine; 
using System.Collections;
using System.Collections.Generic;

public class MvO_Barrel : MonoBehaviour
{
	public Collider[] myColliders;

	MeshRenderer myMeshRenderer; // Color Table

	public enum barrelType {nonExplosive, smallExplosive, bigExplosive}; // 기본형은 안 터짐
	public barrelType thisBarrelType; // 적 Barrel은 터진다

	GameObject originalExplosionEffect;
	private Explosion myExplosion;
	GameObject effect_flame, effect_flame0;
	internal bool isBurning; // 똥기 시작하면 불이 붙음. true, 1초간 격한진동, 빨개지고 무한 지속시간 부여, 넉백 좀 해준다.
	bool isExploded;
	float timeOf_lastHelp;
	bool isShakeMeing;

	/// <summary>
	/// Starts at the same 30 that HealMe restores to; each hit takes its damage plus 0 or 1 more.
	/// </summary>
	int hitPoint = 30;

	void Start()
	{
		myMeshRenderer = GetComponentInChildren<MeshRenderer>();
		effect_flame0 = theOne.oneThis.gos[23];
		originalExplosionEffect = theOne.oneThis.effects[1];
		
		// Started by name so that ForceUp can stop it with StopCoroutine("HealMe").
		StartCoroutine ("HealMe");
	}

	void Update()
	{
		if (isBurning)
			RedHot();
	}

	void OnCollisionEnter()
	{
		// Collisions in the first two seconds after a level loads are ignored.
		if (Time.timeSinceLevelLoad < 2.0f) // 구조물 생성중일 경우
			return;
		
		if (rigidbody.velocity.magnitude > 0.5f)
		{
			// Volume grows with impact speed, e.g. 1.2 units/s gives 0.6.
			audio.volume = rigidbody.velocity.magnitude*0.5f;
			audio.Play ();
			if (theOne.oneThis.oneShooterRoot.DistanceToPlayer(transform.position) < 4 )
			{
				SendHelp(5);
			}
		}
	}
	void SendHelp(float range)
	{
		// Throttles help calls to one per 6 s; e.g. a call at t=10 blocks further calls until
		// t=16. Because timeOf_lastHelp starts at 0, calls before t=6 are dropped too.
		if (Time.time < timeOf_lastHelp+6)
			return;
		timeOf_lastHelp = Time.time;
		
		if (theOne.oneThis.oneMobsManager != null)
			theOne.oneThis.oneMobsManager.SendHelp(transform.position, transform.position, range);
	}

	public void StartForceUp()
	{
		StartCoroutine ("ForceUp");// 버튼 눌렸을 때? 혹은 연쇄
	}
	IEnumerator ForceUp()
	{
		// Non-explosive barrels ignore blasts, and the isBurning check makes ForceUp run at most
		// once per barrel.
		if (thisBarrelType == barrelType.nonExplosive)
			yield break;
		
		if (isBurning)
			yield break;


		isBurning = true;
		// Sets the shared static MobsManager.timeToPeace one second ahead.
		MobsManager.timeToPeace = Time.time + 1.0f;

		// Clearing isKinematic lets gravity and the impulses below move the barrel; stopping
		// HealMe keeps it from regaining hit points while it burns.
		rigidbody.isKinematic = false; // Destroy는 좀 그래서 중력 설정
		StopCoroutine("HealMe");
		Vector3 randomVector = new Vector3(Random.Range(-1.1f, 1.1f), Random.Range(-1.1f, 1.1f), Random.Range(-1.1f, 1.1f));
		rigidbody.AddForce(Vector3.up * 5, ForceMode.Impulse);
		rigidbody.AddTorque(randomVector*10, ForceMode.Impulse);
		// The flame appears 0.1–1.1 s after launch, and the explosion is armed a further 3.1–6.1 s
		// later.
		yield return new WaitForSeconds(0.0f + Random.Range(0.1f, 1.1f));
		effect_flame = Instantiate(effect_flame0, transform.position, effect_flame0.transform.rotation) as GameObject;
		effect_flame.GetComponent<SimpleFollow>().theTarget = transform;
		effect_flame.SetActive(true);
		
		yield return new WaitForSeconds(3.0f + Random.Range(0.1f, 3.1f));
		// If a gun hit already armed an explosion, a second one is not created.
		if (myExplosion == null)
		{
			SetMyExplosion(1);
		}
	}

	void RedHot()
	{
		Color orignalColor = myMeshRenderer.material.GetColor("_Color");
		// Moves only 0.1*deltaTime of the way to red each frame, about 0.17% per frame at 60 fps,
		// so the colour shifts gradually.
		orignalColor = Color.Lerp(orignalColor, Color.red, 0.1f*Time.deltaTime);
		myMeshRenderer.material.SetColor("_Color", orignalColor);
	}

	void MakeFlame()
	{
		effect_flame = Instantiate(effect_flame0, transform.position, effect_flame0.transform.rotation) as GameObject;
		effect_flame.GetComponent<SimpleFollow>().theTarget = transform;
		effect_flame.SetActive(true);
	}

	void SetMyExplosion(int codeNumber)
	{
		GameObject tempGO;
		// The explosion follows the barrel with zero offset, so it stays on the barrel while it
		// moves.
		tempGO = Instantiate(originalExplosionEffect, transform.position, originalExplosionEffect.transform.rotation) as GameObject;
		tempGO.GetComponent<SimpleFollow>().theTarget = transform;
		tempGO.GetComponent<SimpleFollow>().offset = Vector3.up * 0; // 바닥 용/
		myExplosion = tempGO.GetComponent<Explosion>();
		// Both codes pass the same values to Set except the first argument: 0.4 for gun or other
		// hits and 2 for the burning path. Any other code leaves the defaults.
		switch (codeNumber)
		{
		case 0:
			myExplosion.Set(0.4f, 10.0f, 100, 200, 3, 2.0f, 6.0f, 0.6f, true, 4.0f);
			break;
		case 1:
			myExplosion.Set(2f, 10.0f, 100, 200, 3, 2.0f, 6.0f, 0.6f, true, 4.0f);
			break;
		default:
			break;
		}
		tempGO.SetActive(true);
		// Starts the explosion with its warning phase; a later hit that drops the pool to zero
		// calls JustDoIt to fire it at once.
		myExplosion.StartWarnAndDoIt();
	}

	// Exploded Method. ex) 떨굼,
	void ExplodedNow() // 떨굴 때 있는거. BashDropping에서 씀
	{
		// Freezes the physics and removes the ShootableObject after calling LockOffMe on it.
		rigidbody.isKinematic = true;

		ShootableObject tempSO;
		tempSO = GetComponentInChildren<ShootableObject>();
		tempSO.LockOffMe();
		Destroy (tempSO);

		Vector3 deltaPosition;
		// DistanceToFloor returns -1 when nothing is hit within 2 units, which sends execution to
		// the else branch.
		float distance = DistanceToFloor(transform.position);
		if (distance > 0)
		{
			// Places the flame 0.1 units above the floor hit point.
			deltaPosition = transform.position - Vector3.up * (distance - 0.1f);
			// The integer overload excludes the maximum, so this yields 3, 4 or 5.
			int nowEffectNumber = Random.Range(3, 6); //불기둥 갯수 새로운데 3,4,5
			if (effect_flame == null)
			{
				effect_flame = Instantiate(effect_flame0) as GameObject;
				effect_flame.SetActive(true);
			}
			effect_flame.GetComponent<SimpleFollow>().enabled = false;
			effect_flame.transform.position = deltaPosition;
			// Case 3 keeps one flame. Case 4 shifts 0.5 right, clones, then shifts 1 left, leaving
			// flames at +0.5 and -0.5. Case 5 clones at the centre, shifts 0.5 right and 1 back,
			// clones, then shifts 1 left, leaving three flames.
			switch (nowEffectNumber)
			{
			case 3:
				break; // 기본
			case 4:
				effect_flame.transform.Translate(Vector3.right*0.5f); //조정 X
				Instantiate(effect_flame);
				effect_flame.transform.Translate(Vector3.right*-1);
				break;
			case 5:
				Instantiate(effect_flame);
				effect_flame.transform.Translate(Vector3.right*0.5f - Vector3.forward); // +-조정 O
				Instantiate(effect_flame);
				effect_flame.transform.Translate(Vector3.right*-1);
				break;
			}
		}
		else //터렛으로부터 아래로 Object가 없으면, 떨굴 때 물로 가면 불길 없애기
		{
			// With no floor below, the barrel's flame is deactivated and destroyed.
			if (effect_flame != null)
			{
				effect_flame.SetActive(false);
				Destroy(effect_flame);
			}
		}
		
		
		Destroy (gameObject, 0.2f);
	}


	//Hit Methods
	public void HitByAnything(int nDamege = 1)
	{
		int damage = nDamege;
		// E.g. nDamege 1 with hitPoint 30 leaves 29 or 28.
		hitPoint -= damage + Random.Range(0, 2);
		
		if (thisBarrelType != barrelType.nonExplosive)
		{
			// The hit that creates the explosion never detonates it, even if the pool reaches
			// zero; only a later hit can.
			if (myExplosion == null)
			{
				SetMyExplosion(0);
			}
			else if (hitPoint <= 0)
			{
				myExplosion.JustDoIt();
			}
		}
	}
	
	void HitByExplosion(Explosion thisExplosion)
	{
		StartForceUp();
	}
	
	
	public void HitByGun(Gun thisGun)
	{
		// Pushes horizontally away from the gun, plus upward; e.g. a gun directly west gives (0.5,
		// 1, 0).
		Vector3 pushVector = transform.position - thisGun.transform.position;
		pushVector.y = 0;
		pushVector = pushVector.normalized*0.5f + Vector3.up*1;
		float magicValue = 1;
		// The push is doubled only in the scene named "Stage1-3".
		if (Application.loadedLevelName == "Stage1-3") // 테스트용
			magicValue = 2;
		// Random.Range(0, 3) returns 0, 1 or 2. Two times in three the barrel is pushed and given
		// opposing torque; otherwise it only spins.
		if (Random.Range(0, 3) > 0 )
		{ // 떠밀림
			rigidbody.AddForce(pushVector*magicValue, ForceMode.Impulse);
			rigidbody.AddTorque(-pushVector*1.5f, ForceMode.Impulse);
		}
		else // 회전
		{
			rigidbody.AddTorque(pushVector*1.5f, ForceMode.Impulse);
		}
		SendHelp(5);
		
		hitPoint -= 1 + Random.Range(0, 2);
		if (thisBarrelType != barrelType.nonExplosive)
		{
			if (myExplosion == null)
			{
				SetMyExplosion(0);
			}
			else if (hitPoint <= 0)
			{
				myExplosion.JustDoIt();
			}
		}
	}
	
	public void MeleeHitMe(Vector3 pushingVector)
	{
		rigidbody.AddForce(pushingVector, ForceMode.Impulse);
		
		audio.volume = 1;
		audio.Play ();
	}
	IEnumerator HealMe()
	{
		while(true)
		{
			if (hitPoint < 30)
				hitPoint++;
			// One point every 0.4 s, so a full refill from 0 to 30 takes 12 s.
			yield return new WaitForSeconds(0.4f);
		}
	}



	float DistanceToFloor(Vector3 origin)
	{
		Ray ray = new Ray(origin, -Vector3.up);
		RaycastHit hit;
		// Casts down at most 2 units, against only the layers in the shared mask table.
		if (Physics.Raycast(ray, out hit, 2.0f, theOne.oneThis.layerMasks[4].value))
		{
			return hit.distance;
		}
		
		return -1;
	}

	void Pick()
	{
		// Only non-explosive barrels can be used to hide in.
		if (thisBarrelType != barrelType.nonExplosive)
			return;
		
		theOne.oneThis.oneShooterRoot.StartHideInObject(this);
	}

	public void StartShakeMe()
	{
		// The flag prevents two shakes from overlapping.
		if (isShakeMeing)
			return;

		StartCoroutine("ShakeMe");
	}
	IEnumerator ShakeMe()
	{
		isShakeMeing = true;


		// A target rotation within about ±10 degrees per axis of the rest rotation (270, 0, 0).
		Vector3 randomVector3 = new Vector3(270 + Random.Range(-10.1f, 10.1f), Random.Range(-10.1f, 10.1f), Random.Range(-10.1f, 10.1f));
		float duration = 0.2f;
		{
			float rate = 0;
			while (rate < duration)
			{
				// Takes 0.2 s out to the random rotation and 0.2 s back.
				myMeshRenderer.transform.localEulerAngles = Vector3.Lerp(new Vector3(270f, 0f, 0f), randomVector3, rate / duration);
				yield return null;
				rate += Time.deltaTime;
			}
		} // 흔들어줌

		duration = 0.2f;
		{
			float rate = 0;
			while (rate < duration)
			{
				myMeshRenderer.transform.localEulerAngles = Vector3.Lerp(randomVector3, new Vector3(270f, 0f, 0f), rate / duration);
				yield return null;
				rate += Time.deltaTime;
			}
		} // 다시 되돌려줌
		// The loop ends before the lerp reaches 1, so the rest rotation is set exactly here.
		myMeshRenderer.transform.localEulerAngles = new Vector3(270f, 0f, 0f);

		isShakeMeing = false;
	}

} // End of Class
