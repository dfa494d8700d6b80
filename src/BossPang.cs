using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public class BossPang : MonoBehaviour
{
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
		assualt,
	}
	
	//shooter root
	shooterRoot shrt;
	
	//our cute little cube~
	public Transform cube;
	
	//movement direction
	private Vector3 direction;
	
	//our pang cute little jumping (lol) height
	internal float cubeHeight;
	public float cubeHeightMin = 1.5f;
	public float cubeHeightMax = 3.0f;
	
	//speed
	public float moveSpeed;	
	
	//our pang cute little jumping (lol) speed
	public float rotateSpeedBase = 200.0f;
	private float rotateSpeed;
	private int heightDoppler = 120;
	
	//sounds
	public AudioClip[] audioClips;
	private float timeOf_lastAudioPlay;
	
	//color changing for assualt
	private bool isColorChanging;
	private Color gemColor;
	private Color gemColorB;
	private Color gemColorFirst;
	
	private float timeTo_checkAssualt;
		
	//last time of change direction
	private float timeOf_lastDirection;

	//defeated experience point
	internal ObscuredInt BossExperiencePoint;

	//elemetal power
	public float damage;		
	internal float evasionRate;

	//duplicate level
	// 1 level ~ duplicatedLevel 1..5..
	// 2 level ~ duplicatedLevel -1..1..
	public int duplicateLevel;

	//now assualt
	private bool isControlled;

	//invulnurable for fusion
	private bool isInvulnurable;

	//fusion
	private float timeTo_stopAssualt;
	private bool isFusionIng;
	
	//hitpoint
	public ObscuredFloat hitPoint = 2000.0f;
	public ObscuredFloat hitPointMax = 2000.0f;
	
	//basic value from _shooterRoot
	private void Start ()
	{
		shrt = theOne.oneThis.oneShooterRoot;
		
		//decided first moving direction
		direction = Random.onUnitSphere;
		direction.y = 0.0f;
		direction.Normalize();
		
		//color
		gemColor = this.cube.renderer.material.color;
		gemColorB = this.cube.transform.FindChild("small cube").renderer.material.color;
		gemColorFirst = gemColor;
				
		//time to last audio play
		timeOf_lastAudioPlay = Time.time;
		
		//assualt
		timeTo_checkAssualt = Time.time + 2.0f;
		
		//polishing
		StartCoroutine(PangHeight());		
	}
	
	
	
	private void Update ()
	{
		//stage limit check
		if (transform.position.magnitude > (9.0f - cube.localScale.x * 0.5f))
		{
			// Past a radius of 9 minus half the cube size, head back toward the origin.
			direction = transform.position * (-1.0f);
			direction.y = 0.0f;
			direction.Normalize();
		
			//time for shift movement
			timeOf_lastDirection = Time.time;
		
			//rotate speed surge
			rotateSpeed = rotateSpeedBase * 2.0f;
			
			//audio play
			if (Time.time > timeOf_lastAudioPlay + 1.0f)
			{
				// The int max of Random.Range is exclusive, so indices 2..11 give the
				// noise01..noise10 clips.
				audio.PlayOneShot(audioClips[Random.Range(2, 12)]);
				timeOf_lastAudioPlay = Time.time;
			}
			
			//assualt cancel
			if (Time.time < timeTo_stopAssualt)
			{
				// Reaching the edge mid-charge cuts speed to 80% and zeroes the stop time, which
				// ends the waiting loop in Assualt.
				this.moveSpeed *= 0.8f;
				this.timeTo_stopAssualt = 0.0f;
			}
		}
	
		//assualt
		if (Time.time > timeTo_checkAssualt)
		{
			// Checked every 0.5 s; StopAssualt pushes the next check 2 s out.
			timeTo_checkAssualt = Time.time + 0.5f;		
			// Started by name so StopAssualt can end it with StopCoroutine("Assualt"); that string
			// form stops only coroutines started with a string.
			StartCoroutine("Assualt");
		}		
	
		//look at and rotate
		Quaternion to = Quaternion.LookRotation(direction);
		
		//move and rotate to
		transform.Translate(direction * moveSpeed * Time.deltaTime, Space.World);
		transform.rotation = Quaternion.Lerp(transform.rotation, to, 2.0f * Time.deltaTime);
		

		//cube own jumping
		cube.localPosition = Vector3.up * cubeHeight;
		
		
		//cube rotate
		if (rotateSpeed > rotateSpeedBase)
		{			
			// The surge decays at 0.4 times base per second, so 2 times base settles back in 2.5
			// s. Finale sets base to 0, so the speed it sets never decays.
			rotateSpeed -= Time.deltaTime * rotateSpeedBase * 0.4f;
		}
		else
		{
			rotateSpeed = rotateSpeedBase;
		}	
		
		cube.Rotate(-Vector3.Cross(direction, Vector3.up), rotateSpeed * Time.deltaTime, Space.World);
		
		//assualt
		if (isColorChanging)
		{
			//big rainbow
			gemColor.r = ColorRandomize(gemColor.r);
			gemColor.g = ColorRandomize(gemColor.g);
			gemColor.b = ColorRandomize(gemColor.b);
			this.cube.renderer.material.color = gemColor;
		
			//small rainbow
			gemColorB.r = ColorRandomize(gemColorB.r);
			gemColorB.g = ColorRandomize(gemColorB.g);
			gemColorB.b = ColorRandomize(gemColorB.b);
			this.cube.transform.FindChild("small cube").renderer.material.color = gemColorB;										
		}	
	}
	
	private float ColorRandomize(float current)
	{
		float _output;
		float changeScale;
		
		changeScale = 8.0f;
		// Drift speeds up with level: level 5 gives 8 * 2.5 = 20 per second, and the first pang
		// (level -1) gives 8 * 0.7 = 5.6.
		changeScale *= 1.0f + this.duplicateLevel * 0.3f;
						
		// Steps lean toward 0.5 (mean -0.5 above it, +0.5 below), pulling each channel back toward
		// mid value.
		if (current > 0.5f)
		{
			_output = current += Random.Range(-2.1f, 1.1f) * changeScale * Time.deltaTime;			
		}
		else
		{
			_output = current += Random.Range(-1.1f, 2.1f) * changeScale * Time.deltaTime;									
		}
		
		return _output;			
	}	
	
	//pang height
	
	private IEnumerator PangHeight()
	{
		float degree = 0.0f;	//angle, degree
		
		//every frame run
		while (true)
		{
			// At 120 deg/s |sin| repeats every 180 deg, giving a bounce every 1.5 s; Finale's
			// factor of 40 makes it 4800 deg/s.
			degree += heightDoppler * Time.deltaTime;
			
			if (degree > 360.0f)
			{
				degree -= 360.0f;
			}
			
			float radian = degree * Mathf.Deg2Rad;	//angle to radian
			
			//jumpjump~
			cubeHeight = cubeHeightMin + Mathf.Abs(Mathf.Sin(radian) * cubeHeightMax);
			
			//depends on height
			if (cubeHeight < cubeHeightMin * 1.1f)
			{
				//audio play
 				if (Time.time > timeOf_lastAudioPlay + 1.0f)
 				{
 					// In phase 2 any pang below level 5 splits on landing, at most once per
 					// second.
 					if (BossPangsManager.hitPoint <= BossPangsManager.hpForPhase2 && this.duplicateLevel < 5)
 					{
 						Duplicate(true);
 					}
 					else
 					{
						audio.PlayOneShot(audioClips[Random.Range(2, 12)]);
						timeOf_lastAudioPlay = Time.time;			
					}	
				}
				
				//change in random chance
				if (Time.time > timeOf_lastDirection + 2.0f)
				{
					direction = Random.onUnitSphere;
					direction.y = 0.0f;
					direction.Normalize();

					timeOf_lastDirection = Time.time;
				}	
			}				
			
			//wait for next Update call
			yield return null;
		}
	}
	
	
	//hit by gun
	private void HitByGun(Gun thisGun)
	{
		// While invulnerable the pang drops any lock-on on its cube and takes no damage.
		if (isInvulnurable)
		{
			cube.GetComponent<ShootableObject>().LockOffMe();
			return;
		}
		
		hitPoint -= thisGun.DamageValue();

		if ((float)hitPoint <= 0.0f)
		{
			Duplicate(true);
		}
		
	}//func
	
	
	//exploded
	public void HitByExplosion()
	{
		//invulnurable
		if (isInvulnurable)
		{
			return;
		}
		
		
		Duplicate(true);
	}

	//immidiately
	public void goDuplicate()
	{
		//invulnurable
		if (isInvulnurable)
		{
			return;
		}		
		
		Duplicate(false);
	}

	
	//duplicate
	private void Duplicate(bool Playing)
	{
		// With Playing false, lock-off, effects and sounds are skipped; goDuplicate uses this for
		// the opening splits.
		if (Playing)
		{
			//lockoff
			cube.GetComponent<ShootableObject>().LockOffMe();
		
			//explosion		
			GameObject eASP;
			
			if (this.duplicateLevel < 3)
			{
				eASP = theOne.oneThis.gos[(int)theOne.GOCode.explosionSimple];
			}
			else
			{
				eASP = theOne.oneThis.gos[(int)theOne.GOCode.explosionSmall];
			}			
			
			GameObject eASP_de;
			eASP_de = Instantiate(eASP, this.cube.position, Quaternion.identity) as GameObject;
			eASP_de.SetActive(true);

			//short explosion fx	
			eASP = theOne.oneThis.gos[5];		//explosion_small
			
			eASP_de = Instantiate(eASP, this.cube.position, Quaternion.identity) as GameObject;
			eASP_de.SetActive(true);
		}
		
		//duplicate
		if (duplicateLevel < 0)
		{
			// The fused pang (level -1) splits into pangs whose shares add up to the manager's
			// hitPoint.
			BossPangsManager.oneThis.MultiDuplicate(transform.position);			
			if (Playing) {AudioSource.PlayClipAtPoint(this.audioClips[(int)AudioCode.divide], transform.position);}			
		}
		else if (duplicateLevel < 5)
		{
			// Each split makes two pangs one level up, so one level-0 pang ends as 32 level-5
			// pangs.
			BossPangsManager.oneThis.NewOne(duplicateLevel + 1, transform.position);			
			BossPangsManager.oneThis.NewOne(duplicateLevel + 1, transform.position);			
			if (Playing) {AudioSource.PlayClipAtPoint(this.audioClips[(int)AudioCode.divide], transform.position);}
		}
		else
		{
			//final somehing..
			BossPangsManager.oneThis.Damage();
			// Damage has already decremented hitPoint, so the last level-5 pang starts the finale.
			if (BossPangsManager.hitPoint == 0)
			{
				BossPangsManager.oneThis.StartFinale(transform.position, this.cubeHeight);
			}
			if (Playing) {AudioSource.PlayClipAtPoint(this.audioClips[(int)AudioCode.death], transform.position);}
		}
		
		
		//destroy me
		Destroy(gameObject);
		
	}//func

	//pang cube combined
	public void RiseDuplicateLevel(int addLevel)
	{
		for (int icnt = 0; icnt < addLevel; icnt ++)
		{
			//power
			this.duplicateLevel ++;

			//value decrease
			this.hitPointMax *= 0.6f;		//hit point decrease
			// Each level keeps 0.6 of the max: 2000 becomes 432 after three levels.
			this.hitPoint = this.hitPointMax;
			this.cube.localScale *= 0.7f;		//cube size decrease
			// forPicking is a child of cube, so 1.4 against the cube's 0.7 leaves its world size
			// at 0.98 per level.
			this.cube.FindChild("forPicking").localScale *= 1.4f;
			this.cubeHeightMin *= 0.7f;					
			
			if (this.duplicateLevel < 3)
			{
				this.cubeHeightMax *= 1.1f;
			}
			else
			{
				if (this.duplicateLevel == 4)
				{
					this.moveSpeed = 4.0f;	//move speed excite!
				}
				else if (this.duplicateLevel == 5)
				{
					this.moveSpeed = 6.0f;
				}
				
				// From level 3 on, jump height is scaled by a random 0.4 to 1.4 each level.
				this.cubeHeightMax *= Random.Range(0.4f, 1.4f);		
			}		
			
			//shadow
			this.GetComponentInChildren<BlobShadow>().originalScale *= 0.7f;
			
			//rotate
			this.rotateSpeedBase *=1.4f;			
		}
	}//func
	
	//first one
	public void SetFirstOne()
	{
		//power
		this.duplicateLevel = -1;		
		
		// Scales with stage level and the boss's remaining share: stage 10 at full HP gives (500 +
		// 300) * 1 = 800.
		this.hitPointMax = (500 + 30 *theOne.oneThis.oneShooterRoot.NowStageLevel) * BossPangsManager.oneThis.RateHitPoint();
		this.hitPoint = this.hitPointMax;
		this.cube.localScale = Vector3.one * 3.0f * BossPangsManager.oneThis.RateHitPoint();
		// The minimum jump equals half the cube size, so the cube's bottom sits at the pang's
		// origin.
		this.cubeHeightMin = cube.localScale.x * 0.5f;
		this.moveSpeed = 3.0f;
	}//func
	
	
	//collided together
	public void Collide(Collider thisCollider)
	{
		// Colliders under the BossRoom root are ignored entirely, with no bounce.
		if (thisCollider.transform.root.name == "BossRoom") {return;}
		
		if (thisCollider.GetComponent<shooterRoot>() == shrt)
		{
			//damage
			if (duplicateLevel < 3)
			{
				// Below level 3 the third StartHit argument is 0.
				shrt.StartHit(transform.position, 2, 0.0f, damage);
			}
			else
			{
				shrt.StartHit(transform.position, 2, damage, damage);
			}
			
			//small cube show effect
			GameObject eASP; 
			eASP = theOne.oneThis.gos[5];
			
			GameObject eASP_de;
			eASP_de = Instantiate(eASP, this.cube.position, Quaternion.identity) as GameObject;
			eASP_de.SetActive(true);
			
			//sound
			audio.PlayOneShot(audioClips[(int)AudioCode.divide]);
		}
		//collide with other pangs cube..
		else if (thisCollider.transform.parent != null)
		{
			// If the other pang is charging, this one splits, or at level 5 only flashes, while
			// the charger keeps going.
			BossPang otherPang;
			otherPang = thisCollider.transform.parent.GetComponent<BossPang>();
			
			//is it a charging pang?
			if (otherPang != null && otherPang.isColorChanging)
			{
				//duplicate charger pang survive
				if (isColorChanging)
				{
					//let the charger break~ itself!
					return;
				}

				//duplicatable..
				if (this.duplicateLevel < 5)
				{
					Duplicate(true);
				}
				else
				{
					//just flame~
					GameObject eASP; 
					eASP = theOne.oneThis.gos[5];
			
					GameObject eASP_de;
					eASP_de = Instantiate(eASP, cube.position, Quaternion.identity) as GameObject;
					eASP_de.SetActive(true);
				
					//sound
					audio.PlayOneShot(audioClips[(int)AudioCode.divide]);
				}
			}
		
			//bounce			
			if (!this.isControlled)
			{
				// No bounce sound while this pang is charging.
				if (audio.enabled) {audio.PlayOneShot(audioClips[(int)AudioCode.bounce]);}
			}
		}
		
		Debug.Log(thisCollider.name);
		
		//bounce direction
		direction = transform.position - thisCollider.bounds.center;
		direction.y = 0.0f;
		
		//edge cube
		if (direction == Vector3.zero)
		{
			// The centers coincide, so a random direction is picked before normalizing.
			direction = Random.onUnitSphere;
			direction.y = 0.0f;
		}
		
		direction.Normalize();
		
		//time for shift movement
		timeOf_lastDirection = Time.time;
		
		//rotate speed surge
		rotateSpeed = rotateSpeedBase * 2.0f;				
	}//func
	
	
	//boss assault
	private IEnumerator Assualt()
	{
		//data..
		if (isControlled) {yield break;}
		
		//random checking
		if (BossPangsManager.hitPoint > BossPangsManager.hpForPhase2 &&
			Random.Range(2.0f, 22.0f + 20.0f * BossPangsManager.oneThis.RateHitPoint()) > this.duplicateLevel)
		{
			// Skipped unless Random.Range(2, 22 + 20 * rate) lands at or below duplicateLevel. A
			// level-5 pang at full boss HP passes 3 times in 40, and levels 2 and below almost
			// never do. In phase 2 every check passes.
			yield break;
		}
		
		//data..
		this.isControlled = true;
		
		//for color change
		this.isColorChanging = true;
		
		//before state
		float moveSpeedBefore = this.moveSpeed;
		
		//stop moving and speed control
		this.moveSpeed = 0.0f;

		//play
		audio.PlayOneShot(audioClips[(int)AudioCode.assualt]);
				
		//anication
		float fromHeightMin = this.cubeHeightMin;
		// Crouch target: at least 1.1, or half the cube size for big cubes.
		float toHeightMin = Mathf.Max(1.1f, this.cube.localScale.x * 0.5f);	//jump minimum!
		
		float fromHeightMax = this.cubeHeightMax;
		
		// The wind-up lasts 2 s, or 1 s in phase 2.
		float delayB = 2.0f;
		
		//duplicatable..
		if (BossPangsManager.hitPoint <= BossPangsManager.hpForPhase2)
		{
			delayB = 1.0f;
		}
		
		//fusion animation is overlaped
		for (float f= 0.0f; f < delayB; f+= Time.deltaTime)
		{
			cubeHeightMin = Mathf.Lerp(fromHeightMin, toHeightMin, f/delayB);
			cubeHeightMax = Mathf.Lerp(fromHeightMax, 1.0f, f/delayB);
		
			rotateSpeed = rotateSpeedBase * 4.0f;
		
			yield return null;
		}
		
		cubeHeightMin = toHeightMin;
		cubeHeightMax = 1.0f;

		//looking at!
		//direction!
		direction = shrt.myTransform.position - transform.position;
		direction.y = 0.0f;
		direction.Normalize();
	
		//time of shift movement
		timeOf_lastDirection = Time.time;
		
		//speed
		float moveSpeedAssualt = Mathf.Clamp(moveSpeedBefore * 3.0f, 12.0f, 18.0f);
		// Charge speed is 3 times the earlier speed, held in 12..18: 3 gives 12, 6 gives 18.
		moveSpeed = moveSpeedAssualt;
		
		//assualt time!
		if (BossPangsManager.hitPoint <= BossPangsManager.hpForPhase2)
		{
			//end of game
			timeTo_stopAssualt = Mathf.Infinity;
		}
		else
		{
			// Before phase 2 a charge lasts 1.1 to 2.1 s. In phase 2 the stop time is infinite, so
			// only reaching the stage edge (which zeroes it in Update) ends the charge.
			timeTo_stopAssualt = Time.time + Random.Range(1.1f, 2.1f);			
		}	

		//wait
		while (Time.time < timeTo_stopAssualt)
		{
			yield return null;
		}
		
		//logi jolly good!
		moveSpeedAssualt = moveSpeed;
		
		//back to normal
		float delay = 0.4f;
		
		// Eases back from the current speed, which an edge hit may have cut (12 to 9.6), to the
		// speed saved before the charge.
		for (float f = 0.0f; f < delay; f+= Time.deltaTime)
		{
			cubeHeightMin = Mathf.Lerp(toHeightMin, fromHeightMin, f/delay);
			cubeHeightMax = Mathf.Lerp(1.0f, fromHeightMax, f/delay);
			moveSpeed = Mathf.Lerp(moveSpeedAssualt, moveSpeedBefore, f/delay);
		
			rotateSpeed = rotateSpeedBase * 2.0f;
		
			yield return null;
		}
		
		cubeHeightMin = fromHeightMin;
		cubeHeightMax = fromHeightMax;
		moveSpeed = moveSpeedBefore;
		
		StopAssualt();
	}
	
	
	//stop assualt
	private void StopAssualt()
	{
		//back to normal
		gemColor = this.gemColorFirst;
		this.cube.renderer.material.color = gemColor;
		
		gemColorB = this.gemColorFirst;
		this.cube.transform.FindChild("small cube").renderer.material.color = gemColorB;
		
		//stop color change
		isColorChanging = false;

		//stop
		isControlled = false;
		
		//check time
		timeTo_checkAssualt = Time.time + 2.0f;		
		
		//awake phhhh~
		StopCoroutine("Assualt");
	}
	
	
	//m_n_m.... fussion!
	private IEnumerator Fusion()
	{
		//data..
		if (isFusionIng) {yield break;}
		
		//data..
		this.isFusionIng = true;
		
		//stop assualt
		StopAssualt();
		
		//stop
		this.isControlled = true;
		this.moveSpeed = 0.0f;
		
		//anication
		float fromHeightMin = this.cubeHeightMin;
		float toHeightMin = Mathf.Max(1.1f, this.cube.localScale.x * 0.5f);	//jump minimum!
		
		float fromHeightMax = this.cubeHeightMax;		
		
		// The manager shortens these delays with each broadcast, so later pangs fuse faster.
		// isFusionIng is only ever set, so each pang fuses once.
		float delayA = BossPangsManager.oneThis.fusionDelayA;
		
		//fusion animation is overlaped
		for (float f= 0.0f; f < delayA; f+= Time.deltaTime)
		{
			cubeHeightMin = Mathf.Lerp(fromHeightMin, toHeightMin, f/delayA);
			cubeHeightMax = Mathf.Lerp(fromHeightMax, 1.0f, f/delayA);
			
			yield return null;
		}
		
		cubeHeightMin = toHeightMin;
		cubeHeightMax = 1.0f;

		//invulnurable
		isInvulnurable = true;
		
		//animation
		fromHeightMin = cubeHeightMin;
		// From here guns and explosions no longer split it while it flies to fusionPosition.
		toHeightMin = 2.2f;		
		
		Vector3 fromPosition = transform.position;
		Vector3 toPosition = BossPangsManager.fusionPosition;
		
		float delayB = BossPangsManager.oneThis.fusionDelayB;		
		
		//fusion animation is overlaped
		for (float f= 0.0f; f < delayB; f+= Time.deltaTime)
		{
			cubeHeightMin = Mathf.Lerp(fromHeightMin, toHeightMin, f/delayB);
			transform.position = Vector3.Lerp(fromPosition, toPosition, f/delayB);
			
			yield return null;
		}
		
		cubeHeightMin = toHeightMin;
		transform.position = toPosition;
		
		//stay a moment
		yield return new WaitForSeconds(1.0f);
		
		//rain cube animation!
		direction = Vector3.forward;
		timeOf_lastDirection = Time.time;
		rotateSpeed = 100.0f;
		
		yield return new WaitForSeconds(1.0f);
		
		//scale
		Vector3 fromScale = cube.localScale;
		// Grows to the size SetFirstOne gives the fused pang: 3 times the boss's remaining share.
		Vector3 toScale = Vector3.one * 3.0f * BossPangsManager.oneThis.RateHitPoint();
		float delayS = 0.4f;		
		
		//fusion animation is overlaped
		for (float f= 0.0f; f < delayS; f+= Time.deltaTime)
		{
			cube.localScale = Vector3.Lerp(fromScale, toScale, f/delayS);
			
			yield return null;
		}		
	}//fussion
	
	//final!
	public void StartFinale(float delay)
	{
		StartCoroutine(Finale(delay));
	}
	
	//finale co routine
	private IEnumerator Finale(float delay)
	{
		//data..
		this.isFusionIng = true;
		
		//stop assualt
		StopAssualt();
		
		//stop
		this.isControlled = true;
		this.moveSpeed = 0.0f;
		// With base at 0 Update no longer decays rotateSpeed, so the spin set from delay (3.3
		// gives 330) holds.
		this.rotateSpeedBase = 0.0f;
		this.rotateSpeed = delay * 100.0f;
		this.heightDoppler *= 40;
		
		//invulnurable
		isInvulnurable = true;
		
		//animation
		float toHeightMin = 2.2f;
		cubeHeightMin = toHeightMin;
		
		cubeHeightMax = 0.5f;

		//random rotatation
		cube.localRotation = Quaternion.LookRotation(Random.onUnitSphere);

		//scale
		Vector3 fromScale = cube.localScale;
		Vector3 toScale = Vector3.one * 2.0f;
		// Squared progress eases in: at half time scale and color are only a quarter of the way.
		float delayR = Mathf.Pow(delay, 2.0f);
		
		//fusion animation is overlaped
		for (float f= 0.0f; f < delay; f+= Time.deltaTime)
		{	
			float fRdelayR = Mathf.Pow(f, 2.0f)/delayR;
			
			cube.localScale = Vector3.Lerp(fromScale, toScale, fRdelayR);
			cubeHeightMax = Mathf.Lerp(1.0f, 0.0f, fRdelayR);
			
			gemColor = Color.Lerp(this.gemColorFirst, Color.red, fRdelayR);
			this.cube.renderer.material.color = gemColor;
			
			gemColorB = Color.Lerp(this.gemColorFirst, Color.magenta, fRdelayR);
			this.cube.transform.FindChild("small cube").renderer.material.color = gemColorB;		

			yield return null;
		}
		
		cube.localScale = toScale;
		cubeHeightMax = 0.0f;
		
		//stay a moment
		yield return new WaitForSeconds(1.0f);
		
		//destroy
		Destroy(gameObject);
	}	
	
}//class
