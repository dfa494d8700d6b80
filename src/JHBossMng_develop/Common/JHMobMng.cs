/*
 * Runs a timed sequence that spawns mobs through a set of gates, optionally spawns a boss, then
 * ends the game. Enter builds the gate arrays and hooks up each gate's JHGateRemove. Update then
 * steps a state machine: Start waits, Wave1 spawns once, Progress spawns on a timer until
 * m_nMaxWave waves, Stack drains deferred spawns each second, End removes the gates once no mobs
 * are alive, and Void calls VELSALIXGlobalMng.GameEnd. RandomCreate sends each wave through
 * distinct random gates. When 20 or more mobs are alive, it queues a spawn on the gate instead of
 * creating it.
 */
using UnityEngine;
using System.Collections;

public class JHMobMng : MonoBehaviour
{
    #region 멤버 변수       ---------------------------------------------
    //---------------------------------------- global object declare
    internal theOne one = null;
    /// <summary>
    /// Size of m_pMob_Obj, allocated in Enter.
    /// </summary>
    internal  int m_nMaxMob = 20;
    /// <summary>
    /// Gate count. It sizes every gate array and bounds the random gate picks.
    /// </summary>
    internal  int m_nMaxGate = 6;
    //---------------------------------------- local object declare
    // mob stack
    internal GameObject[] m_pMob_Obj = null;  //20 : Max mob count
    //gate stack
    internal GameObject[] m_pGate_Obj = null;  //6 : Max gate count == Max wave Count
    internal MobSpawnGate[] m_pGate_Src = null;  
    internal JHGateRemove[] m_pGateRemove = null;  
    /// <summary>
    /// Per-gate count of spawns deferred because 20 or more mobs were alive. Stage_Stack drains one
    /// per gate per pass.
    /// </summary>
    internal int[] m_nGateStack = null;
    public GameObject m_pBigGate_Obj = null;    //Remove때 계속가는문
    internal MobSpawnGate m_BigGate_Src = null;
    internal JHGateRemove m_pBigGate_RemoveSrc = null;
    public GameObject m_pGateMng_Obj = null;
    internal JHSimpleGateDuple m_pGateMng_DupleSrc = null;

    internal bool m_bActive = false;

    E_TEMPGAME_STATE m_eState = E_TEMPGAME_STATE.E_START;

    //mob 프리팹들
    public GameObject[] m_pPrefab = null;

    // 소환준비 마법진
    public GameObject[] m_pSpawnEffectModel = null;

    public GameObject Boss = null;

    // PublicSpawnEffect prefabs
    public GameObject BossSpawnEffect = null;

    // 매 몇웨이브에 하늘소환할건지 표시
    public int[] m_nWatcherCreateWave = null;

    // 몮 웨이브를 할것이냐
    public int m_nMaxWave = -1;
    // 맨 처음 몇초카운트를 세고
    public float m_fStartWaitTime = 2.0f;
    // 몇웨이브 진행할때 다음 스폰까지 카운트 몇초.
    public float m_fWaveWaitTime = 1.0f;
    // 몇웨이브 진행할때 다음 스폰까지 카운트 몇초.
    public float m_fProgWaitTime = 1.0f;

    // 몇번 스폰할때마다 날릴지 결정하는 변수
    public int m_fWatcherRand = -1;

    // 한번의 웨이브시마다 데이터횟수 ex)근데 랜덤계산이 0~5 하면 데이터가 없어도 몬스터가들어갈때가 발생.
    public int m_SameTimeSpawnCnt = -1; 


    /// <summary>
    /// Seconds accumulated in the current state. Each state resets it when it acts.
    /// </summary>
    private float     m_fCurrTime = 0.0f;
    /// <summary>
    /// Waves spawned in the current state, compared against m_nWatcherCreateWave and m_nMaxWave.
    /// </summary>
    private int       m_nSpawnCnt = 0;

    private int createdCount = 0;

    /// <summary>
    /// True from the boss request in Stage_Stack until CreateBoss instantiates the boss. State_End
    /// waits on it so the gates stay up until the boss exists.
    /// </summary>
    private bool m_bBossPending = false;

    Transform m_pBigRemoveTs = null;
    #endregion
    #region 접근자/설정자   ---------------------------------------------

    #endregion
    #region 멤버 함수       ---------------------------------------------

    //---------------------------------------- Init func by unity9
    public void Enter()
    {
        one = GameObject.Find("theOne").GetComponent<theOne>();
        // If either object is missing, Enter returns before allocating anything, and every array
        // stays null.
        if (m_pGateMng_Obj == null || m_pBigGate_Obj == null )
        {
            Debug.Log("No Obejct");
            return;
        }

        m_pMob_Obj = new GameObject [m_nMaxMob]; 

        // open array
        m_pGate_Obj = new GameObject [m_nMaxGate]; 
        m_pGate_Src = new MobSpawnGate[m_nMaxGate];
        m_pGateRemove = new JHGateRemove[m_nMaxGate];
        m_nGateStack = new int [m_nMaxGate];

        m_pGateMng_DupleSrc = m_pGateMng_Obj.GetComponent<JHSimpleGateDuple>();
        // Do receives this manager before the loop reads m_pGate_Obj. The array was just created
        // with null entries, so they must be filled by then.
        m_pGateMng_DupleSrc.Do(this);

        for (int i = 0; i < m_nMaxGate; ++i)
        {
            m_pGate_Src[i] = m_pGate_Obj[i].GetComponent<MobSpawnGate>();
            m_pGateRemove[i] = m_pGate_Obj[i].GetComponent<JHGateRemove>();
            m_nGateStack[i] = 0;

            m_pGateRemove[i].Enter(this, m_pGate_Src[i]);
        }

        m_pBigGate_RemoveSrc = m_pBigGate_Obj.GetComponent<JHGateRemove>();
        m_BigGate_Src = m_pBigGate_Obj.GetComponent<MobSpawnGate>();
        m_pBigGate_RemoveSrc.Enter(this, m_BigGate_Src);

        m_fCurrTime = 0.0f;
        m_nSpawnCnt = 0;
    }

    //---------------------------------------- create
    public IEnumerator Create(GameObject pGate, int nPrefabNum = 0)
    {
        // 0 means pick at random, so a request for index 0 still gets a random prefab.
        // RandomCreate's 1 always gives the second prefab.
        if (nPrefabNum == 0)
            nPrefabNum = Random.Range(0, m_pPrefab.Length);

        // Waits 1.5 s before the gate spawns and the mob appears. createdCount is raised 0.8 s
        // after that.
        yield return new WaitForSeconds(1.5f);

        JHGateRemove pRe = pGate.GetComponent<JHGateRemove>();
        pRe.Spawn();

        //Main
        GameObject mob = Instantiate(m_pPrefab[nPrefabNum], pGate.transform.position, pGate.transform.rotation) as GameObject;
        
        mob.name = transform.name + "body";
        mob.transform.parent = transform;

        Mob mobMob = mob.GetComponent<Mob>();
        // The value AddMobB returns becomes the mob's indexNumber.
        mobMob.indexNumber = one.oneMobsManager.AddMobB(mob.transform, 1);

        mobMob.textureNumber = 0;
        mobMob.wakeNumber = 0;
        if( mobMob.myMobType != Mob.MobType.zombie )
        {
            mobMob.myItemCode = theOne.GOCode.itemCaseC;
        }
        mobMob.mustFakeDead = false;
        mobMob.moveBackPosition = transform.position;
        mobMob.waypointNumber = -1;
        mobMob.m_bDontWarning = true;

        // Zombie prefabs get a random texture: 0–3 for Mob_Zombie and 0–2 for Mob_ZombieFat.
        if( m_pPrefab[nPrefabNum].name == "Mob_Zombie" )
        {
            mobMob.textureNumber = Random.Range(0, 4);
        }
        if( m_pPrefab[nPrefabNum].name == "Mob_ZombieFat" )
        {
            mobMob.textureNumber = Random.Range(0, 3);
        }

        // Activated only after all its fields are set.
        mob.SetActive(true);

        // SightRange Mesh Invisible
        if( mob.transform.Find("SightRange") != null )
        {
            mob.transform.Find("SightRange").GetComponent<MeshRenderer>().enabled = false;
        }

        yield return new WaitForSeconds(0.8f);
        createdCount++;
    }

    public IEnumerator CreateBoss()
    {
        yield return new WaitForSeconds(1.5f);

        shooterRoot shrt = theOne.oneThis.oneShooterRoot;

        JHGateRemove pRe = m_pBigGate_Obj.GetComponent<JHGateRemove>();
        pRe.Spawn();

        //Main
        GameObject mob = Instantiate(Boss, m_pBigGate_Obj.transform.position, m_pBigGate_Obj.transform.rotation) as GameObject;

        mob.name = transform.name + "body";
        mob.transform.parent = transform;

        Mob mobMob = mob.GetComponent<Mob>();
        mobMob.indexNumber = one.oneMobsManager.AddMobB(mob.transform, 1);

        mobMob.textureNumber = 0;
        mobMob.wakeNumber = 0;
        // Cleared once the boss is instantiated, which frees State_End to remove the gates.
        m_bBossPending = false;
        mobMob.mustFakeDead = false;
        mobMob.moveBackPosition = transform.position;
        mobMob.waypointNumber = -1;
        mobMob.m_bDontWarning = true;

        mob.SetActive(true);

        // SightRange Mesh Invisible
        if (mob.transform.Find("SightRange") != null)
        {
            mob.transform.Find("SightRange").GetComponent<MeshRenderer>().enabled = false;
        }

        yield return new WaitForSeconds(0.8f);
        createdCount++;
    }

    //---------------------------------------- destroy
    public void Destroy()
    {
        m_bActive = false;
    }

    //---------------------------------------- Update func by unity6
    void Update()
    {
        if (m_bActive == false)
            return;

        // Run for all wave
        switch(m_eState)
        {
            case E_TEMPGAME_STATE.E_START:
                State_Start();
                break;
            case E_TEMPGAME_STATE.E_WAVE1:
                State_Wave1();
                break;
            case E_TEMPGAME_STATE.E_PROGRESS:
                State_Progress();
                break;
            case E_TEMPGAME_STATE.E_STACK:
                Stage_Stack();
                break;
            case E_TEMPGAME_STATE.E_END:
                State_End();
                break;
            case E_TEMPGAME_STATE.E_VOID:
                State_Void();
                break;
            default:
                break;
        }
    }

    //---------------------------------------- state update
    void State_Start()
    {
        m_fCurrTime += Time.deltaTime;

        if (m_fCurrTime > m_fStartWaitTime)
        {
            m_eState = E_TEMPGAME_STATE.E_WAVE1;
            m_fCurrTime = 0.0f;
        }
    }

    void State_Wave1()
    {
        m_fCurrTime += Time.deltaTime;

        if (m_fCurrTime > m_fWaveWaitTime)
        {
            RandomCreate(m_SameTimeSpawnCnt);
            m_nSpawnCnt += 1;

            Debug.Log("Wave : m_nSpawnCnt = " + m_nSpawnCnt);

            m_fCurrTime = 0.0f;

            // Wave1 always leaves after its first spawn and resets the count, so Progress counts
            // its own waves from 1.
            if (m_nSpawnCnt == 1)
            {
                m_fCurrTime = 0.0f;
                m_nSpawnCnt = 0;
                m_eState = E_TEMPGAME_STATE.E_PROGRESS;
            }
        }
    }

    void State_Progress()
    {
        m_fCurrTime += Time.deltaTime;

        if (m_fCurrTime > m_fProgWaitTime)
        {
            RandomCreate(m_SameTimeSpawnCnt);
            
            m_nSpawnCnt += 1;

            // 다음웨이브로..
            for (int i = 0; i < m_nWatcherCreateWave.Length; ++i)
            {
                if (m_nWatcherCreateWave[i] == m_nSpawnCnt)
                {
                }
            }

            m_fCurrTime = 0.0f;

            // Progress advances only when the count equals m_nMaxWave exactly. With the default of
            // -1 it never does.
            if (m_nSpawnCnt == m_nMaxWave)
            {
                m_eState = E_TEMPGAME_STATE.E_STACK;
            }
        }
    }

    void Stage_Stack()
    {
        Debug.Log("Stage_Stack");

        bool bMobEmpty = false;

        m_fCurrTime += Time.deltaTime;

        // Runs once per second. While 20 or more mobs are alive it waits. Otherwise each gate with
        // a queued spawn starts one, and the pass stops early if the live count reaches 20.
        if (m_fCurrTime > 1.0f)
        {
            if (one.oneMobsManager.liveMobAsCount >= 20)
                return;

            // Stays true only when no gate had anything queued in this pass, which sends the state
            // to End.
            bMobEmpty = true;

            for (int i = 0; i < m_nMaxGate; i++)
            {
                if (one.oneMobsManager.liveMobAsCount >= 20)
                    break;

                if (m_nGateStack[i] > 0)
                {
                    bMobEmpty = false;

                    Debug.Log("aaA");

                    StartCoroutine(Create(m_pGate_Obj[i], 0));

                    m_nGateStack[i] -= 1;
                }
            }

            m_fCurrTime = 0.0f;
        }

	// 한번돌았을때 몹이없는데 출현해야할몹이 있느냐?는 이유로 false
        if (bMobEmpty)
        {
            for (int i = 0; i < m_nMaxGate; ++i)
            {
                if (m_pGateRemove[i])
                {
                }
            }

            m_fCurrTime = 0.0f;
            m_eState = E_TEMPGAME_STATE.E_END;

            // End 체크가 아니라 아직 출현 안 한 상태에서 End 도달 가능 
            if( Boss != null )
            {
                // With a boss assigned, End is entered with the boss still pending, so End waits
                // for CreateBoss to instantiate it.
                m_bBossPending = true;
                StartCoroutine(CreateBoss());
            }
        }
    }

    void State_End()
    {
        Debug.Log("State_End");
        Debug.Log("one.oneMobsManager.liveMobAsCount = " + one.oneMobsManager.liveMobAsCount);
        // 강제 개방 문..큰문 MobSpawnGate
        if ( one.oneMobsManager.liveMobAsCount <= 0 && m_pBigGate_RemoveSrc.m_bActive && !m_bBossPending )
        {
            m_fCurrTime += Time.deltaTime;
            for (int i = 0; i < m_nMaxGate; ++i)
            {
                m_pGateRemove[i].Remove(false);
            }

            m_fCurrTime = 0.0f;

            // The big gate gets Remove(true) when there is no boss and Remove(false) when there is
            // one.
            if( Boss == null )
                m_pBigGate_RemoveSrc.Remove(true);
            else
                m_pBigGate_RemoveSrc.Remove(false);

            m_eState = E_TEMPGAME_STATE.E_VOID;        
        }
        else if( m_pBigGate_RemoveSrc.closingSpawnGate == null )
        {
        }

    }

    void State_Void()
    {
        // Clearing the flag first stops Update, so GameEnd runs only once.
        m_bActive = false;
        VELSALIXGlobalMng.I.GameEnd();

    }

    //---------------------------------------- 랜덤생성기
    void RandomCreate(int nSpawnCnt)
    {
        int nTempnum;
        int[] nTempArr;

        // 문넘버

        if (nSpawnCnt > 6)
            nSpawnCnt = 6;

        nTempnum = -1;
        // -1 marks a gate not yet used in this wave.
        nTempArr = new int [m_nMaxGate];
        
        for( int i = 0 ; i < m_nMaxGate; i ++ )
        {
            nTempArr[i] = -1;
        }

        // When this wave number is listed, one random gate is chosen to spawn prefab 1.
        for (int i = 0; i < m_nWatcherCreateWave.Length; ++i)
        {
            if (m_nWatcherCreateWave[i] == m_nSpawnCnt)
            {
                Debug.Log(m_nSpawnCnt + "@@@@@@@@@");
                nTempnum = Random.Range(0, m_nMaxGate);
            }
        }


        for (int i = 0; i < nSpawnCnt; ++i)
        {
            bool bCheck = false;
            while(true) // 6에서 5, 5에서 4 ... 돌아감
            {
                bCheck = false;             
                // Draws until an unused gate comes up, so each gate is used at most once per wave.
                // For example, a count of 6 uses all six gates.
                int nRandomNum = Random.Range(0, m_nMaxGate);

                if (nTempArr[nRandomNum] == -1)
                {
                    nTempArr[nRandomNum] = 1;

                    // At 20 or more live mobs the spawn is queued on that gate instead. This check
                    // comes before the prefab-1 check, so a queued chosen gate keeps nTempnum.
                    if (one.oneMobsManager.liveMobAsCount >= 20)
                    {
                        ++m_nGateStack[nRandomNum];
                    }
                    else
                    if (nRandomNum == nTempnum)
                    {
                        nTempnum = -1;
                        StartCoroutine(Create(m_pGate_Obj[nRandomNum], 1));
                    }
                    else
                    {
                        StartCoroutine(Create(m_pGate_Obj[nRandomNum], 0));
                    }

                    bCheck = true;
                    break;
                }
                
                if (bCheck)
                    break;
            }
        }

        // If the chosen gate did not spawn prefab 1 in the loop, prefab 1 is spawned there now,
        // whatever the live count.
        if(nTempnum != -1)
        {
            // 중간 모브도 생성 넣어 주기
            StartCoroutine(Create(m_pGate_Obj[nTempnum], 1));
        }

    }
    #endregion
}
