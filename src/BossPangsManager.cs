using UnityEngine;
using System.Collections;

public class BossPangsManager : MonoBehaviour
{
	//onecode!
	public static BossPangsManager oneThis;
	
	//orignal
	public GameObject originalOne;
	
	//hit point
	public static int hitPoint = 32;
	/// <summary>
	/// hitPoint counts the level-5 pangs left. 32 is the number one level-0 pang splits into, and
	/// Damage removes one per level-5 death.
	/// </summary>
	public static int hpForPhase2 = 10;
	
	//UI
	internal UISprite hpUIFill;
	internal UILabel hpUILabel;
	
	//fussion
	internal float fusionDelayA = 2.0f;
	internal float fusionDelayB = 1.0f;
	
	//where is the fussion position
	public static Vector3 fusionPosition;
	
	//test in editor..
	public BossPang firstBossPang;
	
	//start audio
	public AudioClip startAudioClip;
	
	private void Awake ()
	{
		// Set in Awake so pangs can reach the manager from their own Start.
		oneThis = this;
	}
	
	private void Start ()
	{

	}

	//boss gooooooo!
	internal void Go()
	{
		StartCoroutine(BossPlay());
	}
	
	
	//boss play!
	private IEnumerator BossPlay()
	{
		//abyss mode
		if (theOne.oneThis.oneShooterRoot.GameMode == shooterRoot.ENUMgameMode.Abyss)
		{
			yield return new WaitForSeconds(0.4f);
		}
		
		//first one..
		BossAllParameter.BossPangSet(firstBossPang, theOne.oneThis.oneShooterRoot.NowStageLevel);
		firstBossPang.gameObject.SetActive(true);
		
		//wait a moment
		yield return null;
		
		//duplicate 32
		for (int icnt = 0; icnt < 5; icnt ++)
		{
			// Destroy is deferred to the end of the frame, so all five calls run on the same pang,
			// each splitting it silently.
			firstBossPang.goDuplicate();
		}
		
		//wait a frame
		yield return null;
		
		//fusion!
		fusionPosition = Vector3.zero;
		// Reaches every pang, since NewOne parents each one under this object.
		BroadcastMessage("Fusion");
		
		//a moment...
		yield return new WaitForSeconds(1.0f);	
		
		//SELTETEC!
		this.audio.Play();
		
		//a moment...
		yield return new WaitForSeconds(4.0f);			
		
		//and start!
		
		//start!!!!!!!!!!!!!!!!!!!!!
		audio.PlayOneShot(startAudioClip);		
		
		//duplicate!
		yield return new WaitForSeconds(1.0f);		
		
		//a new ONE!
		FusionNewOne();
		
		//play loop..
		while (true)
		{
			//wait a minute until child died..
			for (int icnt = 0; icnt < 30; icnt ++)
			{
				// Waits up to 30 s, leaving early once more than 16 pangs or none remain.
				yield return new WaitForSeconds(1.0f);
				
				//too many!
				if (transform.childCount > 16)
				{
					break;
				}
				
				//all dead
				if (transform.childCount == 0)
				{
					break;
				}
			}//for
			
			//game over or the one left..
			if (transform.childCount == 0)
			{
				break;
			}
			
			//too less children..
			if (transform.childCount < 4)
			{
				// With fewer than 4 pangs, or in phase 2, there is no fusion and the wait repeats.
				continue;
			}				
			
			//check phase2
			if (hitPoint <= hpForPhase2)
			{
				continue;
			}
			
			//where is the new one
			fusionPosition = Random.insideUnitSphere*7.0f;
			fusionPosition.y = 0.0f;
			
			fusionDelayA = 2.0f;
			fusionDelayB = 1.0f;
			
			//just 2 times..
			for (int jcnt = 0; jcnt < 2; jcnt ++)
			{
				BroadcastMessage("Fusion");
				yield return new WaitForSeconds(0.5f);
				
				//all dead
				if (transform.childCount == 0)
				{
					break;
				}
			}
			
			//game over or the one left..
			if (transform.childCount == 0)
			{
				break;
			}
			
			//fusion!
			audio.Play();
			for (int jcnt = 0; jcnt < 10; jcnt ++)
			{
				// Ten steps take the delays from 2.0 and 1.0 down to 0, so the last broadcasts
				// fuse almost at once.
				fusionDelayA -= 0.2f;
				fusionDelayB -= 0.1f;
				BroadcastMessage("Fusion");
				yield return new WaitForSeconds(0.5f);
				
				//all dead
				if (transform.childCount == 0)
				{
					break;
				}
			}
			
			//game over or the one left..
			if (transform.childCount == 0)
			{
				break;
			}
			
			//new one..
			FusionNewOne();
		}//while
		
		//finale
		yield return new WaitForSeconds(1.0f);
		
		theOne.oneThis.oneShooterRoot.SetCameraPivotForBoss("BossPangs");
		theOne.oneThis.oneShooterRoot.GetExperiencePoint(this.firstBossPang.BossExperiencePoint);		
		theOne.oneThis.oneShooterRoot.GetAbyssScore(theOne.oneThis.oneShooterRoot.NowStageLevel * 5);		
		
		if (theOne.oneThis.oneShooterRoot.GameMode == shooterRoot.ENUMgameMode.Abyss)
		{
			theOne.oneThis.oneShooterRoot.externalAutoPlayName = "BossClear";
			theOne.oneThis.oneShooterRoot.StartAutoPlay("external");
		}
		else
		{
			//clear damage!
 			theOne.oneThis.oneShooterRoot.externalAutoPlayName = "YogClear";
			theOne.oneThis.oneShooterRoot.StartAutoPlay("external");				
		}
		
	}//func	
	
	
	//fusion and create unique one
	private void FusionNewOne()
	{
		//destroy already existing childs
		for (int jcnt = 0; jcnt < transform.childCount; jcnt ++)
		{
			// Destroy is deferred, so childCount and the indices stay fixed during this loop.
			transform.GetChild(jcnt).GetComponentInChildren<ShootableObject>().LockOffMe();
			Destroy(transform.GetChild(jcnt).gameObject);
		}		
		
		//create one new!
		int level = 0;
		// Level rises as hitPoint halves: 20 gives 0, 12 gives 1, 2 gives 4, 1 gives 5.
		if (hitPoint > 16)
		{
			//same
		}
		else if (hitPoint > 8)
		{
			level = 1;
		}
		else if (hitPoint > 4)
		{
			level = 2;
		}
		else if (hitPoint > 2)
		{
			level = 3;
		}
		else if (hitPoint > 1)
		{
			level = 4;
		}
		else
		{
			level = 5;
		}
		
		BossPang newOne = NewOne(level, fusionPosition);
		// Runs after NewOne's RiseDuplicateLevel, resetting level to -1, HP, size, minimum height
		// and speed; the level's other scalings remain.
		newOne.SetFirstOne();
		
	}//func
	
	
	//out , 0 ~ 3 is cannot multiduplicatable Level
	public void MultiDuplicate(Vector3 position)
	{
		float _hitPoint = hitPoint;
		
		fusionPosition = position;
		int pangLevel;
		
		// hitPoint is split into power-of-two shares, largest first from pangLevel: 20 gives two
		// level-2 pangs (8 each) and one level-3 (4).
		if (hitPoint > 24)
		{
			pangLevel = 1;
		}
		else if (hitPoint > 16)
		{
			pangLevel = 2;
		}
		else if (hitPoint > 8)
		{
			pangLevel = 3;
		}
		else if (hitPoint > 4)
		{
			pangLevel = 4;
		}
		else 
		{
			pangLevel = 5;
		}
		
		if (pangLevel <= 0)
		{
			//level 0 32
			for (; _hitPoint >= 32; _hitPoint -= 32)
			{
				NewOne(0, fusionPosition);
			}
		}
		
		if (pangLevel <= 1)
		{
			//level 0 16
			for (; _hitPoint >= 16; _hitPoint -= 16)
			{
				NewOne(1, fusionPosition);
			}
		}
		
		if (pangLevel <= 2)
		{
			//level 0 8
			for (; _hitPoint >= 8; _hitPoint -= 8)
			{
				NewOne(2, fusionPosition);
			}
		}
		
		if (pangLevel <= 3)
		{
			//level 0 4
			for (; _hitPoint >= 4; _hitPoint -= 4)
			{
				NewOne(3, fusionPosition);
			}
		}
		
		if (pangLevel <= 4)
		{
			//level 0 2
			for (; _hitPoint >= 2; _hitPoint -= 2)
			{
				NewOne(4, fusionPosition);
			}
		}
		
		if (pangLevel <= 5)
		{
			//level 0 1
			for (; _hitPoint >= 1; _hitPoint --)
			{
				NewOne(5, fusionPosition);
			}
		}
		
	}//func
	
	
	//New One..
	//create new one
	public BossPang NewOne(int duplicateLevel, Vector3 position)
	{
		GameObject newOne = Instantiate(originalOne, position, originalOne.transform.rotation) as GameObject;
				
		newOne.transform.parent = transform;
		
		//pang parameter
		BossPang script = newOne.GetComponent<BossPang>();
		BossAllParameter.BossPangSet(script, theOne.oneThis.oneShooterRoot.NowStageLevel);
				
		//move speed
		script.moveSpeed = 3.0f;
		
		newOne.SetActive(true);
		
		//rising duplicate level
		script.RiseDuplicateLevel(duplicateLevel);

		return script;
	}//func
	
	
	//final!
	public void StartFinale(Vector3 position, float height)
	{
		StartCoroutine(Finale(position, height));
	}
	
	
	//finale co routine
	private IEnumerator Finale(Vector3 position, float height)
	{
		//position of effect transform
		Transform effect = transform.parent.Find("FinalEffect");
		effect.position = position + Vector3.up * 2.0f;
		
		//moving camera focus
		theOne.oneThis.oneShooterRoot.SetCameraPivotForBossFinale(effect);
		
		//play audio
		audio.Play();
		
		//create final one
		float delay = 3.3f;
		
		for (int icnt = 0; icnt < 10; icnt ++)
		{
			//create
			BossPang pang = NewOne(5, position + Random.insideUnitSphere * 0.2f);
			
			//control
			pang.cubeHeight = height;
			pang.cube.localEulerAngles = Random.onUnitSphere;
			
			//final pangs delay
			pang.StartFinale(delay);
			// Delays of 3.3 down to 0.6 against starts 0.3 s apart make all ten finish together at
			// 3.3 s.
			delay -= 0.3f;
			
			//wait
			yield return new WaitForSeconds(0.3f);
		}
		
		// delay is 0.3 here, so this ends at 4.3 s, when the pangs' one-second pause ends.
		yield return new WaitForSeconds(delay + 1.0f);
		
		//flame light dust effect
		delay = 0.25f;
		
		for (int icnt = 0; icnt < 2; icnt ++)
		{
			GameObject effectB = Instantiate(effect.gameObject, effect.position + Random.onUnitSphere, Quaternion.identity) as GameObject;
			
			//speed of particle
			int speed = 4;
			if (icnt == 1)
			{
				speed = 1;
			}
			effectB.transform.Find("GroundFX_Line02/LightDust_Main/LightDust_Sub").particleSystem.startSpeed = speed;
			
			//animation
			effectB.SetActive(true);
						
			//delay
			delay -= 0.05f;
		}
		
		//show and animation
		effect.transform.Find("effect_shockWave").gameObject.SetActive(true);
		effect.gameObject.SetActive(true);
		
		int items = Random.Range(3,6);
		
		//items
		for (int icnt = 0; icnt < items; icnt ++)
		{
			theOne.oneThis.oneShooterRoot.SpawnItemCaseFromBoss(position);
			yield return new WaitForSeconds(0.2f);
		}
	}
	
	#region//========== UI Control ==========
	
	//Damage!
	public void Damage()
	{
		hitPoint --;
		
		this.hpUIFill.fillAmount = RateHitPoint();

		//int narrow
		int hpNow = hitPoint * (int)this.firstBossPang.hitPoint;
		// With the first pang at 800 HP and 31 left, the label reads "24800/25600".
		int hpEntire = 32 * (int)this.firstBossPang.hitPoint;
		
		this.hpUILabel.text = hpNow.ToString() + "/" + hpEntire.ToString();				
	}

	//hforce
	public float RateHitPoint()
	{
		// 1.0 at 32, 0.3125 at the phase-2 mark of 10.
		return hitPoint/32.0f;
	}
	#endregion
	
	
	//destroyed
	private void OnDestroy()
	{
		if (hpUILabel != null)
		{
			Destroy(hpUILabel.transform.parent.parent.gameObject);
		}
		oneThis = null;
	}	
}//class
