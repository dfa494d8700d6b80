/*
 * Spawns one boss mob under this object a second after start, then watches the player's distance
 * to it and plays a one-time opening sequence when the player comes near. Create instantiates the
 * mob, registers it with the mobs manager and stores it in m_pCurrMob and m_pMob_Src. Update reads
 * m_pMob_Src and starts the Opening coroutine, which takes over the camera and UI, shows the boss
 * name, binds the HP bar and then hands control back. m_bOpening is set before Opening starts, so
 * Update triggers it only once; after the mob dies, Update resets the camera pivot and drops its
 * reference.
 */
using UnityEngine;
using System;
using System.Collections;

public class JHDungeonBossMng : MonoBehaviour 
{
	private static JHDungeonBossMng m_pInstance	= null;
	/// <summary>
	/// Lazy lookup: the first read searches the scene with FindObjectOfType and caches the result;
	/// if none is found it returns null and searches again on the next read.
	/// </summary>
	public static JHDungeonBossMng I
    {
        get 
		{
            if(null == m_pInstance)
			{
                m_pInstance = FindObjectOfType(typeof(JHDungeonBossMng)) as JHDungeonBossMng;
				
                if(null == m_pInstance)
				{
                    return null;
                }
            }
            return m_pInstance;
        }
    }
	public GameObject			m_pMob_Obj;		
	internal Mob				m_pMob_Src;	
	internal bool				m_bOpening;

	public SimpleDuplicate 		m_pMobsDup;
	public MobSpawnGateManager 	m_pGateRoot;

	public GameObject 			m_pMobRandomWaypoint;
	public GameObject			m_pMimic;							// 체크포인트 몹의 미믹 출력 확률이 높아질 경우 출력되는 미믹
	
	internal GameObject m_pCurrMob = null;
	
	/// <summary>
	/// Seconds counted by Update once the mob exists; the distance check waits until this reaches
	/// 4.
	/// </summary>
	private float m_fTime = 0f;
	
	void Start () 
	{
		m_fTime 	= 0f;
		m_bOpening 	= false;
		
		// Create waits a second before spawning, so m_pMob_Src stays null for at least that long
		// and Update does nothing until then.
		StartCoroutine(Create());
	}
	
	public IEnumerator Create()
	{
		yield return new WaitForSeconds(1f);
		
		MobWaypointSet myMobWaypointSet = null;
		
		// When a random waypoint root is set, one of its MobWaypointSet children is picked;
		// Random.Range with integer bounds excludes the upper bound, so indexes 0 to Length-1 can
		// come out.
		if(null != m_pMobRandomWaypoint)
		{
			MobWaypointSet[] Sets = m_pMobRandomWaypoint.GetComponentsInChildren<MobWaypointSet>();
			myMobWaypointSet = Sets[UnityEngine.Random.Range(0, Sets.Length)];
		}
		
		GameObject mob = Instantiate(m_pMob_Obj, transform.position, transform.rotation) as GameObject;
		mob.name = name + "body";
		mob.transform.parent = transform;
		
		m_pCurrMob = mob;
		Mob mobMob = mob.GetComponent<Mob>();
		// Registers the mob's transform with the shared mobs manager and keeps the returned value
		// as the mob's index.
		mobMob.indexNumber = theOne.oneThis.oneMobsManager.AddMobB(mob.transform, 1);
		mobMob.textureNumber = 0;
		mobMob.wakeNumber  = 0;
		if(null != myMobWaypointSet)
		{
			mobMob.waypointNumber = 0;
			mobMob.myMobWaypointSet = myMobWaypointSet;			
		}			
		mobMob.mustFakeDead = false;
		mobMob.moveBackPosition = transform.position;
		mobMob.waypointNumber = 0;
		mobMob.m_bDontWarning = true;
		
		mob.SetActive(true);
		m_pMob_Src = mobMob;
	}
	
	public IEnumerator Opening()
	{
		bool cameraIsOutControl = false;

		// The parent's name picks which boss component gets its opening call; the
		// DBossSet_Factory2 case also sets cameraIsOutControl, which skips the pivot reset at the
		// end.
		switch(transform.parent.name)
		{
		case "B_BigZombie":
			m_pCurrMob.GetComponent<Mob_Zombie_DBoss>().ShowOpeningAni();
			break;
		case "B_BigNecro":
			break;
		case "B_BigTeemoVayne":
			m_pCurrMob.GetComponent<JHBossTeemoVayne_DBoss>().StartDB();
			break;
		case "B_BigSadame":
			m_pCurrMob.GetComponent<JHBossDestiny_DBoss>().StartDB();
			break;
		case "DBossSet_Harbor3":
			m_pCurrMob.GetComponent<Mob_Zombie_DBoss>().ShowOpeningAni();
			break;
		case "DBossSet_Factory2":
			m_pCurrMob.GetComponent<JHBossDestiny_DBoss>().StartDB();
			cameraIsOutControl = true;
			break;
		default:
			Debug.Log("error");
			break;
		}
		// The Mob's own m_bOpening stays raised for the whole sequence and is lowered at the end,
		// just before its animator is re-enabled.
		m_pCurrMob.GetComponent<Mob>().m_bOpening = true;
		if(transform.parent.name != "B_BigTeemoVayne" && m_pCurrMob.GetComponent<Mob>().myAnimator != null)
		{
		}
		
		yield return null;
		// The current camera distance is saved so the zoom can be restored exactly at the end.
		float fBasic = theOne.oneThis.oneShooterRoot.cameraCenterDistance;
		
		float fZoomBasic = fBasic;
		
		// Outside the Factory2 level, the player is put on autoplay, mobs are stopped, the
		// following camera is aimed at the boss and a black screen is started.
		if(Application.loadedLevelName != "Factory2")
		{
			theOne.oneThis.oneShooterRoot.isAutoPlaying = true;
			theOne.oneThis.oneShooterRoot.mustStopMobs = true;

			theOne.oneThis.oneShooterRoot.cameraPivotisOutControlled = true;
			theOne.oneThis.oneShooterRoot.followingCameraRootIsOutControlled = true;
			theOne.oneThis.oneShooterRoot.followingCameraRoot.theTarget = m_pCurrMob.GetComponent<Mob>().myShootableObject.transform;
			theOne.oneThis.oneShooterRoot.followingCameraRoot.smoothFollow = 2f;
			theOne.oneThis.oneShooterRoot.OutControl(true);
			theOne.oneThis.oneShooterRoot.moveSpeed = 0f;
			theOne.oneThis.oneShooterRoot.panel__Play.StartFadeNGUIPanel(0f,2f);
			theOne.oneThis.oneShooterRoot.StartBlackScreen(1, 1f, .35f);
			
			
			// Zoom-in: for about half a second the camera center moves in at 5 units per second,
			// so fZoomBasic ends roughly 2.5 below fBasic, e.g. 10 becomes about 7.5.
			for(float i=0f; i < .5f ; i+=Time.deltaTime) 
			{
				theOne.oneThis.oneShooterRoot.cameraCenter.localPosition = (Vector3.forward * fZoomBasic);
				fZoomBasic -= Time.deltaTime * 5f;
				yield return null;
			}
			
			
			yield return new WaitForSeconds(.5f);
			
			theOne.oneThis.oneShooterRoot.StartBlackScreen(1, 0f, .3f);		
			yield return new WaitForSeconds(.2f);
		}	
		
		if(Application.loadedLevelName != "Factory2")
		{
			// Rows of the BossName text table are taken in pairs for each boss set; widgets 7 and
			// 8 receive the two strings and then fade in over 0.4 seconds.
			string[] thisTexts = theOne.oneThis.transform.Find("TextDatas/BossName").GetComponent<StringStore_Google>().strings();
			switch(transform.parent.name)
			{
				case "DBossSet_Harbor3":
					theOne.oneThis.oneShooterRoot.panel__Public.wigets[7].GetComponent<UILabel>().text = thisTexts[2];
					theOne.oneThis.oneShooterRoot.panel__Public.wigets[8].GetComponent<UILabel>().text = thisTexts[3];
					break;
				case "DBossSet_Factory2":
					theOne.oneThis.oneShooterRoot.panel__Public.wigets[7].GetComponent<UILabel>().text = thisTexts[4];
					theOne.oneThis.oneShooterRoot.panel__Public.wigets[8].GetComponent<UILabel>().text = thisTexts[5];
					break;
				case "B_BigTeemoVayne":
					theOne.oneThis.oneShooterRoot.panel__Public.wigets[7].GetComponent<UILabel>().text = thisTexts[10];
					theOne.oneThis.oneShooterRoot.panel__Public.wigets[8].GetComponent<UILabel>().text = thisTexts[11];
					break;
				case "B_BigAgari":
					theOne.oneThis.oneShooterRoot.panel__Public.wigets[7].GetComponent<UILabel>().text = thisTexts[24];
					theOne.oneThis.oneShooterRoot.panel__Public.wigets[8].GetComponent<UILabel>().text = thisTexts[25];
					break;
				case "B_BigNecro":
					theOne.oneThis.oneShooterRoot.panel__Public.wigets[7].GetComponent<UILabel>().text = thisTexts[32];
					theOne.oneThis.oneShooterRoot.panel__Public.wigets[8].GetComponent<UILabel>().text = thisTexts[33];
					break;
			}
			theOne.oneThis.oneShooterRoot.SetTweenAlpha(theOne.oneThis.oneShooterRoot.panel__Public.wigets[7].GetComponent<TweenAlpha>(), 0f, 1f, 0.4f);
			theOne.oneThis.oneShooterRoot.SetTweenAlpha(theOne.oneThis.oneShooterRoot.panel__Public.wigets[8].GetComponent<TweenAlpha>(), 0f, 1f, 0.4f);
			theOne.oneThis.oneShooterRoot.followingCameraRoot.offset = Vector3.up * 0.3f;
			yield return new WaitForSeconds(3f);
		}
		theOne.oneThis.oneShooterRoot.panel__Play.StartFadeNGUIPanel(1f,2f);
		
		// The boss HP bar is titled with the text of widget 8, so in Factory2, where this method
		// sets no name, it shows whatever that label already held.
		GameObject bossUI = theOne.oneThis.oneShooterRoot.SetUISet_Boss(theOne.oneThis.oneShooterRoot.panel__Public.wigets[8].GetComponent<UILabel>().text);
		
		m_pMob_Src.myHPUIFill = bossUI.transform.Find("Top/SpriteFill").GetComponent<UISprite>();
		m_pMob_Src.myHPUILabel = bossUI.transform.Find("Top/Label_hitPoint").GetComponent<UILabel>();
		// Fill is the hit-point ratio, e.g. 750 of 1000 gives 0.75; the label shows the hit points
		// truncated to a whole number, a slash and the maximum.
		m_pMob_Src.myHPUIFill.fillAmount = ((float)m_pMob_Src.hitPoint / (float)m_pMob_Src.hitPointMax);
		int hitPointToInt = (int)(float)m_pMob_Src.hitPoint; 
		string text = hitPointToInt.ToString() + "/" + m_pMob_Src.hitPointMax; 
		m_pMob_Src.myHPUILabel.text = text;
		
		if(Application.loadedLevelName != "Factory2")
		{
			yield return new WaitForSeconds(.5f);
			
			// Zoom-out runs at 7 units per second for about half a second and overshoots the
			// start; the camera is set back to fBasic right after the loop.
			for(float i=0f; i < .5f ; i+=Time.deltaTime) 
			{
				theOne.oneThis.oneShooterRoot.cameraCenter.localPosition = (Vector3.forward * fZoomBasic);
				fZoomBasic += Time.deltaTime * 7f;
				yield return null;
			}
		}
		theOne.oneThis.oneShooterRoot.SetTweenAlpha(theOne.oneThis.oneShooterRoot.panel__Public.wigets[7].GetComponent<TweenAlpha>(), 1f, 0f, 0.4f);
		theOne.oneThis.oneShooterRoot.SetTweenAlpha(theOne.oneThis.oneShooterRoot.panel__Public.wigets[8].GetComponent<TweenAlpha>(), 1f, 0f, 0.4f);
		theOne.oneThis.oneShooterRoot.cameraCenter.localPosition = (Vector3.forward * fBasic);
		
		// The pivot is reset here only when the opening did not set cameraIsOutControl.
		if(!cameraIsOutControl)
		{
			theOne.oneThis.oneShooterRoot.ResetCameraPivot();
		}
		theOne.oneThis.oneShooterRoot.OutControl(false);
		theOne.oneThis.oneShooterRoot.isAutoPlaying = false;
		theOne.oneThis.oneShooterRoot.mustStopMobs = false;
		m_pCurrMob.GetComponent<Mob>().m_bOpening = false;
		
		if(m_pCurrMob.GetComponent<Mob>().myAnimator != null)
		{
			m_pCurrMob.GetComponent<Mob>().myAnimator.enabled = true;
		}
		yield return false;
	}
	// Update is called once per frame
	void Update () 
	{
		// Until the opening starts, the timer runs, and after 4 seconds the player's distance is
		// checked each frame; within 6 units and while not autoplaying, the opening begins.
		if(m_pMob_Src != null && m_bOpening == false) 
		{
			m_fTime += Time.deltaTime;
			
			if(m_fTime < 4f)
				return;
			
			float distance = Vector3.Distance(theOne.oneThis.oneShooterRoot.myTransform.position, m_pMob_Src.gameObject.transform.position);
			
			if(distance < 6.0f && theOne.oneThis.oneShooterRoot.isAutoPlaying == false)
			{
				
				m_bOpening = true;
				
				StartCoroutine("Opening");
			}
		}
		else if(m_pMob_Src != null && m_pMob_Src.currentSolidAction == Mob.SolidAction.dead)
		{			
			// After the opening has started, a dead boss restores the camera pivot once; clearing
			// m_pMob_Src keeps both branches from running again.
			theOne.oneThis.oneShooterRoot.ResetCameraPivot();
			m_pMob_Src = null;
		}
	}
}
