/*
 * Drives a bouncing, spinning cube enemy that travels along a horizontal heading, charges the
 * shooter when close, and on death spawns effect objects and destroys itself. Start picks a random
 * heading and launches PangHeight, which runs for the object's whole life and writes cubeHeight as
 * an absolute-sine bounce. Update steers the NavMeshAgent along direction, places the cube at
 * cubeHeight, spins it, and starts the Assualt coroutine when the shooter is near. Assualt
 * temporarily changes the bounce range, speed and spin, then calls StopAssualt to restore the
 * colors. Collide, fed by child triggers, bounces the heading off whatever it touches and damages
 * the shooter on contact.
 */
using System.Collections;
using UnityEngine;

public class JHBossPang : Mob
{
	#region global
	public enum AudioCode
	{
		bounce,
		divide,
		noise01,
		noise02,
		noise03,
		noise04,
		noise05,
		noise06,
		noise07,
		noise08,
		noise09,
		noise10,
		death,
		assualt
	}
	public GameObject m_pParti;
	shooterRoot shrt;
	public float cubeHeightMin = 1.5f;
	public float cubeHeightMax = 3;
	public float rotateSpeedBase = 200;
	public Transform cube;
	/// <summary>
	/// Seconds since theTarget was set. Update clears the target once this passes 10.
	/// </summary>
	float m_fFindReset = 0;
	Vector3 direction;

	/// <summary>
	/// Written every frame by PangHeight and copied into the cube's local Y in Update.
	/// </summary>
	internal float cubeHeight;

	public float moveSpeed;

	float timeOf_lastAudioPlay;

	/// <summary>
	/// True while Assualt runs. It keeps Update from starting another charge and makes Update
	/// jitter the gem colors.
	/// </summary>
	bool isColorChanging;

	Color gemColor;
	Color gemColorB;
	/// <summary>
	/// The main cube's starting color. StopAssualt resets both the cube and the small cube to it.
	/// </summary>
	Color gemColorFirst;

	float timeTo_checkAssualt;
	float timeOf_lastDirection;

	public float damage;
	/// <summary>
	/// Raised by RiseDuplicateLevel. It scales the color jitter, picks the explosion prefab in
	/// Duplicate and decides which contact-damage form Collide uses.
	/// </summary>
	public int duplicateLevel = 0;

	/// <summary>
	/// Degrees per second added to the bounce phase. The absolute sine repeats every 180 degrees,
	/// so at 120 the cube lands about every 1.5 s.
	/// </summary>
	int heightDoppler = 120;
	#endregion


	protected override void Start()
	{
		base.Start();
		myMobType = MobType.minipang;
		shrt = theOne.oneThis.oneShooterRoot;

		myNavMeshAgent = GetComponent<NavMeshAgent>();

		// random direction for on first wake
		direction = Random.onUnitSphere;
		// Dropping y keeps the heading on the ground plane. It is renormalized because removing y
		// shortens the vector.
		direction.y = 0;
		direction.Normalize();

		// Captured before any charge so StopAssualt has a baseline to restore.
		gemColor = cube.renderer.material.color;
		gemColorB = cube.transform.FindChild("small cube").renderer.material.color;
		gemColorFirst = gemColor;
		
		timeOf_lastAudioPlay = Time.time;
		timeTo_checkAssualt = Time.time + 2;

		// PangHeight loops forever, so it stops only when the object is destroyed.
		StartCoroutine(PangHeight());
		
		moveSpeed = 3f;
		
		m_fFindReset = 0;
		theTarget = null;

		isDistorted = false;
	}

	protected override void SetParameter(int level)
	{
		// Stats grow linearly with level. For example, level 3 gives damage 80, hitPointMax 85 and
		// evasionRate 0.53.
		damage = 50 + 10 * level;
		range_limit = 0;
		range_normal = 6;
		range_attack = 1;
		range_close = 0.4f;
		helpRange = 5;

		hitPointMax = 70 + 5 * level;
		hitPoint = hitPointMax;
		evasionRate = 0.5f + 0.01f * level;
		base.SetParameter(level);
	}

	void Update()
	{
		if (!isColorChanging)
		{
			// A charge starts only while none is running and the shooter is both inside its
			// noiseRange and closer than 5 units.
			if (Vector3.Distance(transform.position, one.oneShooterRoot.myTransform.position) < one.oneShooterRoot.noiseRange)
			{
				if (Vector3.Distance(transform.position, one.oneShooterRoot.myTransform.position) < 5)
				{
					WarningMiniPang();
					// Started by name so StopAssualt can stop it by name. Assualt sets
					// isColorChanging before its first yield, which blocks a second start on later
					// frames.
					StartCoroutine("Assualt");
				}
			}
		}

		// Rotate Entire Objects -> backside rotation must be hidden
		Quaternion targetDirection = Quaternion.LookRotation(direction);
		float angleDistance = Quaternion.Angle(transform.rotation,targetDirection);
		// Velocity is set directly every frame, so movement follows direction at moveSpeed at
		// once. The facing only eases toward it.
		myNavMeshAgent.velocity = direction * moveSpeed;
		transform.rotation = Quaternion.Lerp(transform.rotation, targetDirection, 2 * Time.deltaTime);

		cube.localPosition = Vector3.up * cubeHeight;

		// Spin boosts decay by 40% of the base per second. For example, with base 200 a boost to
		// 800 drops 80 per second and reaches the base after 7.5 s.
		if (rotateSpeed > rotateSpeedBase)
		{
			rotateSpeed -= Time.deltaTime * rotateSpeedBase * 0.4f;
		}
		else
		{
			rotateSpeed = rotateSpeedBase;
		}

		// Rolls the cube about a horizontal axis perpendicular to the heading.
		cube.Rotate(-Vector3.Cross(direction,Vector3.up), rotateSpeed * Time.deltaTime);
		
		// assualt randomize
		if (isColorChanging)
		{
			// Each channel takes a random step every frame while charging. ColorRandomize biases
			// the steps back toward the middle.
			gemColor.r = ColorRandomize(gemColor.r);
			gemColor.g = ColorRandomize(gemColor.g);
			gemColor.b = ColorRandomize(gemColor.b);
			cube.renderer.material.color = gemColor;
			gemColorB.r = ColorRandomize(gemColorB.r);
			gemColorB.g = ColorRandomize(gemColorB.g);
			gemColorB.b = ColorRandomize(gemColorB.b);
			cube.transform.FindChild("small cube").renderer.material.color = gemColorB;
		}

		if (theTarget != null)
		{
			m_fFindReset += Time.deltaTime;

			if (m_fFindReset > 10)
			{
				theTarget = null;
				m_fFindReset = 0;
			}
		}
	}



	IEnumerator Assualt()//Aggressive shake
	{
		isColorChanging = true;

		// The speed is saved and zeroed so the cube winds up in place.
		float moveSpeedBefore = moveSpeed;
		moveSpeed = 0;
		audio.PlayOneShot(audioClips[AudioCode.assualt.GetHashCode()]);

		float fromHeightMin = cubeHeightMin;
		// The bounce floor drops to the larger of 1.1 and half the cube's scale. For example,
		// scale 3 gives 1.5.
		float toHeightMin = Mathf.Max(1.1f, cube.localScale.x * 0.5f);
		float fromHeightMax = cubeHeightMax;

		// The wind-up lasts 2 s, or 1 s once the boss manager's hitPoint is at or below
		// hpForPhase2.
		float delayB = 2f;
		if (BossPangsManager.hitPoint <= BossPangsManager.hpForPhase2)
		{
			delayB = 1f;
		}

		for (float f = 0; f < delayB; f += Time.deltaTime)
		{
			cubeHeightMin = Mathf.Lerp(fromHeightMin, toHeightMin, f / delayB);
			cubeHeightMax = Mathf.Lerp(fromHeightMax, 1, f / delayB);
			rotateSpeed = rotateSpeedBase * 4;
			yield return null;
		}
		cubeHeightMin = toHeightMin;
		cubeHeightMax = 1;

		// The heading is aimed at the shooter once, at the end of the wind-up. Collide can still
		// change it during the charge.
		direction = shrt.myTransform.position - transform.position;
		direction.y = 0;
		direction.Normalize();
		timeOf_lastDirection = Time.time;

		// The charge speed is triple the saved speed, clamped to 12–18. A saved speed of 3 becomes
		// 12, and 5 becomes 15.
		float moveSpeedAssualt = Mathf.Clamp(moveSpeedBefore * 3, 12f, 18f);
		moveSpeed = moveSpeedAssualt;

		float timeTo_stopAssualt = 0;
		timeTo_stopAssualt = Time.time + Random.Range(1.1f, 2.1f);
		while (Time.time < timeTo_stopAssualt)
			yield return null;

		// Reads moveSpeed again so the ease-out starts from whatever speed is in effect at this
		// point.
		moveSpeedAssualt = moveSpeed;
		float delay = 0.4f;
		for (float f = 0; f < delay; f += Time.deltaTime)
		{
			cubeHeightMin = Mathf.Lerp(toHeightMin, fromHeightMin, f / delay);
			cubeHeightMax = Mathf.Lerp(1, fromHeightMax, f / delay);
			moveSpeed = Mathf.Lerp(moveSpeedAssualt, moveSpeedBefore, f / delay);
			rotateSpeed = rotateSpeedBase * 2;
			yield return null;
		}
		cubeHeightMin = fromHeightMin;
		cubeHeightMax = fromHeightMax;
		moveSpeed = moveSpeedBefore;

		// Runs last, after every value is restored, so Update cannot start a new charge earlier.
		StopAssualt();
	}

	void StopAssualt()
	{
		gemColor = gemColorFirst;
		cube.renderer.material.color = gemColor;
		gemColorB = gemColorFirst;
		cube.transform.FindChild("small cube").renderer.material.color = gemColorB;

		isColorChanging = false;
		timeTo_checkAssualt = Time.time + 2;
		StopCoroutine("Assualt");
	}

	float ColorRandomize(float current)
	{
		float value;
		float assualtPower = 8f;
		// The jitter strength grows with duplicateLevel. Level 0 gives 8, and level 2 gives 12.8.
		assualtPower *= 1f + (duplicateLevel * 0.3f);

		//gem color
		if (current > 0.5f)
		{
			// Above 0.5 the step range -2.1..1.1 leans down, and at or below 0.5 the range
			// -1.1..2.1 leans up. This keeps a channel wandering around the middle. At 60 fps with
			// strength 8, one step is at most about 0.28.
			value = current += Random.Range(-2.1f, 1.1f) * assualtPower * Time.deltaTime;
		}
		else
		{
			value = current += Random.Range(-1.1f, 2.1f) * assualtPower * Time.deltaTime;
		}
		return value;
	}

	IEnumerator PangHeight()
	{
		float degree = 0;
		while (true)
		{
			degree += heightDoppler * Time.deltaTime;
			if (degree > 360)
			{
				degree -= 360;
			}

			float radian = degree * Mathf.Deg2Rad;
			// The height sits at cubeHeightMin at phases 0 and 180 and peaks at
			// cubeHeightMin+cubeHeightMax at phases 90 and 270.
			cubeHeight = cubeHeightMin + Mathf.Abs(Mathf.Sin(radian) * cubeHeightMax);
			// Any height within 10% of the floor counts as a landing.
			if (cubeHeight < cubeHeightMin * 1.1f)
			{
				//hit ground
				if (Time.time > timeOf_lastAudioPlay + 1)
				{
					// The integer range 2..11 selects noise01 through noise10. The sound plays at
					// most once per second.
					audio.PlayOneShot(audioClips[Random.Range(2, 12)]);
					timeOf_lastAudioPlay = Time.time;
				}

				if (Time.time > timeOf_lastDirection + 2)
				{
					timeOf_lastDirection = Time.time;
				}
			}
			yield return null;
		}
	}

	public void HitByGun(Gun thisGun)
	{
		// When hit points reach zero or below, the cube is replaced by effects through Duplicate.
		hitPoint -= thisGun.DamageValue();
		if (hitPoint <= 0)
		{
			Duplicate();
		}
	}

	void HitByLaser()// specialized to laser
	{
		StartHit(50, AttackType.bullet, transform.position);
	}

	public void HitByExplosion()
	{
		Debug.Log(hitPoint);
		// An explosion ends the enemy no matter how many hit points remain.
		Duplicate();
	}

	/// <summary>
	/// The body is empty, so damage routed through StartHit, including HitByLaser's, leaves this
	/// enemy unchanged.
	/// </summary>
	public override void StartHit(float damage, AttackType attackType, Vector3 fromPosition)
	{
	}

	void Duplicate()
	{
		//duplicate when dead;
		cube.GetComponent<ShootableObject>().LockOffMe();
		isDistorted = true;

		GameObject pref;

		// Levels 0–2 use explosionSimple, and level 3 and above use explosionSmall.
		if (duplicateLevel < 3)
			pref = theOne.oneThis.gos[theOne.GOCode.explosionSimple.GetHashCode()];
		else
			pref = theOne.oneThis.gos[theOne.GOCode.explosionSmall.GetHashCode()];

		GameObject bb = Instantiate(pref, cube.position, Quaternion.identity) as GameObject;
		bb.SetActive(true);

		pref = theOne.oneThis.gos[5];

		bb = Instantiate(pref, cube.position, Quaternion.identity) as GameObject;
		bb.SetActive(true);

		// Destroy takes effect after the current frame, so the spawns above still use
		// cube.position.
		Destroy(gameObject);
	}

	public void RiseDuplicateLevel(int addLevel)
	{
		// Applies one step per added level. For example, two steps leave hitPointMax at 0.36 of
		// its value, the cube scale at 0.49 and rotateSpeedBase at 1.96 times.
		for (int i = 0; i < addLevel; i++)
		{
			duplicateLevel++;
			hitPointMax *= 0.6f;
			hitPoint = hitPointMax;
			cube.localScale *= 0.7f;
			// The picking child grows 1.4× while its parent shrinks 0.7×, so its world size
			// changes only by 0.98 per step.
			cube.FindChild("forPicking").localScale *= 1.4f;
			cubeHeightMin *= 0.7f;

			// Below level 3 the bounce gets 10% taller. From level 3 on, it is scaled randomly
			// between 0.4 and 1.4, and levels 4 and 5 also set fixed speeds of 4 and 6.
			if (duplicateLevel < 3)
			{
				cubeHeightMax *= 1.1f;
			}
			else
			{
				if (duplicateLevel == 4)
				{
					moveSpeed = 4;
				}
				else if (duplicateLevel == 5)
				{
					moveSpeed = 6;
				}
				cubeHeightMax *= Random.Range(0.4f, 1.4f);
			}
			//shadow
			GetComponentInChildren<BlobShadow>().originalScale *= 0.7f;
			rotateSpeedBase *= 1.4f;
		}
	}

	//called by child trigger components
	public void Collide(Collider thisCollider)
	{
		// Colliders named navmesh&collider are ignored entirely.
		if (thisCollider.transform.name == "navmesh&collider")
			return;

		// Pillars and walls get a spark and a sound here. The shared bounce code below then runs
		// for them too, so both effects play.
		if (thisCollider.transform.name == "PillarLower_prefab" || thisCollider.transform.name == "WallLower_prefab")
		{
			direction = transform.position - thisCollider.bounds.center;
			direction.y = 0;
			// If the collider's center lines up horizontally with the enemy, a random heading
			// replaces the zero vector so Normalize gets a usable direction.
			if (direction == Vector3.zero)
			{
				direction = Random.onUnitSphere;
				direction.y = 0;
			}

			GameObject pref = m_pParti;

			GameObject bb = Instantiate(pref, cube.position, Quaternion.identity) as GameObject;
			bb.SetActive(true);

			audio.PlayOneShot(audioClips[AudioCode.divide.GetHashCode()]);
			//roomMove
			direction.Normalize();
			timeOf_lastDirection = Time.time;
		}

		// Only the shooter cached in Start takes damage.
		if (thisCollider.GetComponent<shooterRoot>() == shrt)
		{
			//DealDamage to the target
			if (duplicateLevel < 3)
			{
				shrt.StartHit(transform.position, 2, 0, damage);
			}
			else
			{
				shrt.StartHit(transform.position, 2, damage, damage);
			}
			// The first contact targets the shooter, calls SendHelp with helpRange and warns.
			// Later contacts inside the 10 s aggro window skip this.
			if (theTarget == null)
			{
				Debug.Log("Aaa");
				timeOf_lastWarning = Time.time;
				theTarget = one.oneShooterRoot.myTransform;
				SendHelp(helpRange);

				WarningMiniPang();
			}
		}

		GameObject parti = m_pParti;

		GameObject ab = Instantiate(parti, cube.position, Quaternion.identity) as GameObject;
		ab.SetActive(true);

		audio.PlayOneShot(audioClips[AudioCode.divide.GetHashCode()]);
		//roomMove
		direction = transform.position - thisCollider.bounds.center;
		direction.y = 0;
		if (direction == Vector3.zero)
		{
			direction = Random.onUnitSphere;
			direction.y = 0;
		}
		direction.Normalize();
		timeOf_lastDirection = Time.time;

		rotateSpeed = rotateSpeedBase * 2;
	}
}
