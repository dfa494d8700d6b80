/*
 * Extends JHMobMng to spawn mobs through six gates, using its own state machine in m_eState2.
 * Enter builds the gate arrays, passes itself to JHSimpleGateDuple.Do, wires each gate's
 * JHGateRemove and hides the gates. OpenGate opens gates, and its default call jumps straight to
 * the progress state. Each progress tick calls RandomCreate, which picks distinct random gates and
 * either starts a Create coroutine or, when 20 or more mobs are alive, adds one to that gate's
 * backlog. After m_nMaxWave ticks the manager waits for all mobs to die, removes the gates, waits
 * 8 s and calls GameEnd on the global manager.
 */
using UnityEngine;
using System.Collections;


public class JHMinaMobMng : JHMobMng {

    /// <summary>
    /// State, timer and wave counter used by this class's Update flow.
    /// </summary>
    internal E_TEMPGAME_STATE m_eState2;
    float m_fCurrTime2;
    int m_nSpawnCnt2;
    /// <summary>
    /// Incremented at the end of each Create and CreatePos run.
    /// </summary>
    int aa2;

    Transform m_pBigRemoveTs2;

    /// <summary>
    /// The most recent mob spawned with bBig set.
    /// </summary>
    internal Mob m_pBigMob;

    internal bool m_bGateOpen;
    /// <summary>
    /// The number of gates opened by OpenGate, which is also the spawn count per progress tick.
    /// </summary>
    internal int m_nLevelSameTimeSpawn;

    public void Enter()
    {
        one = GameObject.Find("theOne").GetComponent<theOne>();

        if (null == m_pGateMng_Obj)
        {
            Debug.Log("No Obejct");
            return;
        }

        // The 20 here matches the live-mob cap checked in Stage_Stack and RandomCreate.
        m_nMaxMob = 20;
        m_nMaxGate = 6;

        m_pMob_Obj = new GameObject[m_nMaxMob];
        m_pGate_Obj = new GameObject[m_nMaxGate];
        m_pGate_Src = new MobSpawnGate[m_nMaxGate];
        m_pGateRemove = new JHGateRemove[m_nMaxGate];
        m_nGateStack = new int[m_nMaxGate];

        m_pGateMng_DupleSrc = m_pGateMng_Obj.GetComponent<JHSimpleGateDuple>();
        // Do receives this manager before the loop reads m_pGate_Obj, so the gate objects must be
        // in place by the time it returns.
        m_pGateMng_DupleSrc.Do(this);
        
        for (int i = 0; i < m_nMaxGate; i++)
        {
            m_pGate_Src[i] = m_pGate_Obj[i].GetComponent<MobSpawnGate>();
            m_pGateRemove[i] = m_pGate_Obj[i].GetComponent<JHGateRemove>();
            m_nGateStack[i] = 0;
            m_pGateRemove[i].Enter(this, m_pGate_Src[i]);

            m_pGate_Obj[i].SetActive(false);
        }

        

        m_pBigGate_RemoveSrc = m_pBigGate_Obj.GetComponent<JHGateRemove>();
        m_BigGate_Src = m_pBigGate_Obj.GetComponent<MobSpawnGate>();
        m_pBigGate_RemoveSrc.Enter(this, m_BigGate_Src);

        m_fCurrTime2    = 0.0f;
        m_bActive       = true;
        m_nSpawnCnt2    = 0;
        m_bGateOpen     = false;

	}
    /// <summary>
    /// The default -1 marks the first opening. It enters the progress state with the timer preset
    /// to 6 s, so the first wave spawns on the next frame whenever m_fProgWaitTime is below 6, and
    /// it opens gate 0 only. Any other count opens gates 0 to nCnt-1 and sets the per-tick spawn
    /// count, without touching state or timer.
    /// </summary>
    public void OpenGate(int nCnt = -1)
    {
        if (-1 == nCnt)
        {
            m_bGateOpen = true;
            m_eState2 = E_TEMPGAME_STATE.E_PROGRESS;
            m_fCurrTime2 = 6.0f;
            m_nLevelSameTimeSpawn = 1;

            for (int i = 0; i < 1; i++)
            {
                m_pGateRemove[i].OpenGate();
            }
        }
        else
        {
            m_nLevelSameTimeSpawn = nCnt;
            for (int i = 0; i < nCnt; i++)
            {
                m_pGateRemove[i].OpenGate();
            }
        }
    }
    public IEnumerator Create(GameObject pGate, int nPrefabNum = 0, bool bBig = false)
    {
        // Range(0, 100) returns 0 to 99, so values 51 to 99 swap in prefab 2 with a 49% chance.
        // The matching spawn effect is then chosen by the new index.
        if (m_pPrefab[nPrefabNum].name == "Mob_Zombie")
        {
            if (Random.Range(0, 100) > 50)
            {
                nPrefabNum = 2;
            }
        }
        // The effect is parented to the gate and plays for 1.5 s before the mob appears.
        GameObject pEffect_Obj = Instantiate(m_pSpawnEffectModel[nPrefabNum], pGate.transform.position, pGate.transform.rotation) as GameObject;
        ParticleSystem effect = pEffect_Obj.GetComponent<ParticleSystem>();
        pEffect_Obj.transform.parent = pGate.transform;
        effect.Play();
        yield return new WaitForSeconds(1.5f);
        
        JHGateRemove pRe = pGate.GetComponent<JHGateRemove>();
        pRe.Spawn();
        GameObject mob = Instantiate(m_pPrefab[nPrefabNum], pGate.transform.position, pGate.transform.rotation) as GameObject;
        // Every mob is named after this manager and parented to it.
        mob.name = name + "body";
        mob.transform.parent = transform;
        
        Mob mobMob = mob.GetComponent<Mob>();
        // The mobs manager registers the mob and returns its index. The live count checked by the
        // spawn cap is read back from the mobs manager.
        mobMob.indexNumber = one.oneMobsManager.AddMobB(mob.transform, 1);
        mobMob.textureNumber = 0;
        mobMob.wakeNumber = 0;
        mobMob.mustFakeDead = false;
        mobMob.moveBackPosition = transform.position;
        mobMob.waypointNumber = 0;
        mobMob.m_bDontWarning = true;


        // The texture is chosen by the final prefab: Mob_Zombie picks 0 to 3, and Mob_ZombieFat
        // picks 0 to 2.
        if (m_pPrefab[nPrefabNum].name == "Mob_Zombie")
        {
            mobMob.textureNumber = Random.Range(0, 4);
        }
        if (m_pPrefab[nPrefabNum].name == "Mob_ZombieFat")
        {
            mobMob.textureNumber = Random.Range(0, 3);
        }


        mob.SetActive(true);

        if (true == bBig)
        {
            m_pBigMob = mobMob;
            // Only the maximum is multiplied by 5 here; for example, 100 becomes 500.
            m_pBigMob.hitPointMax *= 5;
        }

        if (mob.transform.Find("SightRange") != null)
        {
            mob.transform.Find("SightRange").GetComponent<MeshRenderer>().enabled = false;
        }

        // The spawn effect lingers 0.8 s after the mob appears and is then stopped and destroyed.
        yield return new WaitForSeconds(0.8f);
        effect.Stop();
        aa2++;

        Destroy(pEffect_Obj);
        pEffect_Obj = null;
        effect      = null;

    }

	/// <summary>
	/// Like Create, but with no spawn effect and no call to the gate's Spawn. The mob appears after
	/// 0.4 s, 5 units above the gate, and a big mob is fixed in place instead of getting extra hit
	/// points.
	/// </summary>
	public IEnumerator CreatePos(GameObject pGate, int nPrefabNum = 0, bool bBig = false) 
    {
        if (m_pPrefab[nPrefabNum].name == "Mob_Zombie")
        {
            if (Random.Range(0, 100) > 50)
            {
                nPrefabNum = 2;
            }
        }
        yield return  new WaitForSeconds(0.4f);

        GameObject mob = Instantiate(m_pPrefab[nPrefabNum], pGate.transform.position, pGate.transform.rotation) as GameObject;
        mob.name = name + "bodyBoss";
        mob.transform.parent = transform;
        mob.transform.position += Vector3.up * 5.0f;
        
        Mob mobMob = mob.GetComponent<Mob>();
        mobMob.indexNumber = one.oneMobsManager.AddMobB(mob.transform, 1);
        mobMob.textureNumber = 0;
        mobMob.wakeNumber = 0;
        mobMob.mustFakeDead = false;
        mobMob.moveBackPosition = transform.position;
        mobMob.waypointNumber = 0;
        mobMob.m_bDontWarning = true;

        if (m_pPrefab[nPrefabNum].name == "Mob_Zombie")
        {
            mobMob.textureNumber = Random.Range(0, 4);
        }
        if (m_pPrefab[nPrefabNum].name == "Mob_ZombieFat")
        {
            mobMob.textureNumber = Random.Range(0, 3);
        }

        mob.SetActive(true);

        if (true == bBig)
        {
            m_pBigMob = mobMob;
            m_pBigMob.Fixed(true);
        }

       
        if (mob.transform.Find("SightRange") != null)
        {
            mob.transform.Find("SightRange").GetComponent<MeshRenderer>().enabled = false;
        }
        aa2++;
        
    }
    public void Destroy()
    {
        m_bActive = false;
    }

	// Update is called once per frame
    void    Update()
    {
        if (!m_bActive)
        {
            return;
        }
        
        switch (m_eState2)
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
        }
	}

    /// <summary>
    /// Waits m_fStartWaitTime, then switches to progress with the timer reset.
    /// </summary>
    private void State_Start()
    {
        m_fCurrTime2 += Time.deltaTime;
        if (m_fCurrTime2 > m_fStartWaitTime)
        {
            m_eState2 = E_TEMPGAME_STATE.E_PROGRESS;
            m_fCurrTime2 = 0.0f;
        }
    }

    /// <summary>
    /// The counter reaches 1 on the first spawn, so this state spawns one batch of
    /// m_SameTimeSpawnCnt and then hands over to progress.
    /// </summary>
    private void State_Wave1()
    {

        m_fCurrTime2 += Time.deltaTime;
        if (m_fCurrTime2 > m_fWaveWaitTime)
        {
            RandomCreate(m_SameTimeSpawnCnt);
            m_nSpawnCnt2++;
            m_fCurrTime2 = 0.0f;
            if (m_nSpawnCnt2 == 1)
            {   
                  m_fCurrTime2    = 0.0f;
                  m_nSpawnCnt2    = 0;
                  m_eState2 = E_TEMPGAME_STATE.E_PROGRESS;
            }
        }
    }
    private void State_Progress()
    {
        m_fCurrTime2 += Time.deltaTime;
        if (m_fCurrTime2 > m_fProgWaitTime)
        {
            // RandomCreate sees the counter before it is incremented, so the first wave counts as
            // 0 when matched against m_nWatcherCreateWave.
            RandomCreate(m_nLevelSameTimeSpawn);
           
            
            m_nSpawnCnt2++;

            m_fCurrTime2 = 0.0f;
            // For example, with m_nMaxWave 5, the fifth spawn moves the manager to the end state.
            if (m_nSpawnCnt2 == m_nMaxWave)
            {
                Debug.Log("End");
                m_eState2 = E_TEMPGAME_STATE.E_END;
            }

        }
    }

    /// <summary>
    /// Once per second while fewer than 20 mobs are alive, spawns one queued mob from each gate
    /// with a backlog, stopping at the cap. A pass that finds no backlog moves the manager to the
    /// end state.
    /// </summary>
    private void Stage_Stack()
    {
        bool pFirst = false;
        m_fCurrTime2 += Time.deltaTime;
        if (m_fCurrTime2 > 1.0f)
        {
            // At the cap the timer is not reset, so the check repeats every frame until mobs die.
            if (one.oneMobsManager.liveMobAsCount >= 20)
            {
                return;
            }
            pFirst = true;
            for (int i = 0; i < m_nMaxGate; i++)
            {

                if (one.oneMobsManager.liveMobAsCount >= 20)
                {
                    break;
                }
                if (m_nGateStack[i] > 0)
                {
                    pFirst = false;
                    Debug.Log("aaA");
                    StartCoroutine(Create(m_pGate_Obj[i]));
                    m_nGateStack[i]--;
                }
            }

            m_fCurrTime2 = 0.0f;
        }

        if (pFirst)
        {
            m_fCurrTime2 = 0.0f;
            m_eState2 = E_TEMPGAME_STATE.E_END;
        }
    }

    private void State_End()
    {
        //check mob count when all die
        if (0 >= one.oneMobsManager.liveMobAsCount && true == m_pBigGate_RemoveSrc.m_bActive)
        {
            m_fCurrTime2 += Time.deltaTime;
            if (m_fCurrTime2 > 2.0f)
            {
                for (int i = 0; i < m_nMaxGate; i++)
                {
                    m_pGateRemove[i].Remove(false);
                }
                m_fCurrTime2 = 0.0f;
                m_pBigGate_RemoveSrc.Remove(false);
                m_eState2 = E_TEMPGAME_STATE.E_VOID;
            }
        }
    }

    private void State_Void()
    {
        Debug.Log("State Void");
        m_fCurrTime2 += Time.deltaTime;
        if (m_fCurrTime2 > 8.0f)
        {
            // The timer was reset on entering this state, so the game ends 8 s after the gates
            // were removed.
            m_bActive = false;
            JHMinaGlobalMng.I.GameEnd();
        }
    }

    /// <summary>
    /// Picks up to 6 distinct random gates. If the current wave number is listed in
    /// m_nWatcherCreateWave, one random gate is chosen to spawn prefab 1. If that gate was not used
    /// in the loop, including when its spawn was only backlogged, prefab 1 is still spawned there
    /// after the loop.
    /// </summary>
    private void RandomCreate(int nSpawnCnt)
    {
        // The clamp to the gate count guarantees the retry loop below can always find an unused
        // gate.
        if (nSpawnCnt > 6)
        {
            nSpawnCnt = 6;
        }
        int nBig;

        nBig = -1;
        
        int[] nCheck = new int[m_nMaxGate];

        for (int i = 0; i < m_nMaxGate; i++)
        {
            nCheck[i] = -1;
        }

        Debug.Log(m_nSpawnCnt2);

        for(int i=0;i<m_nWatcherCreateWave.Length;i++)
        {
            if ( m_nWatcherCreateWave[i]  == m_nSpawnCnt2)
            {
                nBig = Random.Range(0, m_nMaxGate);
            }
        }

        for (int i = 0; i < nSpawnCnt; i++)
        {
            bool bR = false;
            while (true)
            {
                // The integer Range excludes the maximum, so the result is 0 to 5.
                int nRan = (int)Random.Range(0, m_nMaxGate);
                if (nCheck[nRan] == -1)
                {
                    nCheck[nRan] = 1;

                    // The cap is checked before the big-gate case, so at 20 live mobs even the
                    // chosen gate only gets a backlog entry.
                    if (one.oneMobsManager.liveMobAsCount >= 20)
                    {
                        m_nGateStack[nRan]++;
                    }
                    else if (nRan == nBig)
                    {
                        nBig = -1;
                        StartCoroutine(Create(m_pGate_Obj[nRan], 1));
                    }
                    else
                    {
                        StartCoroutine(Create(m_pGate_Obj[nRan]));
                    }

                    bR = true;
                }

                if (bR)
                {
                    break;
                }
            }
            
        }
        if (nBig != -1)
        {
            StartCoroutine(Create(m_pGate_Obj[nBig], 1));
        }
    }

}
