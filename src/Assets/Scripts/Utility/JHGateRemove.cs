/*
 * Controls one spawn gate's opening, its spawn burst and its removal, using effects and audio from
 * the manager given to Enter. Enter must run first, because every coroutine reads m_pMobMng and
 * closingSpawnGate. OpenGate grows the gate, Spawn plays a spawn burst with m_bSpawning as a
 * guard, and Remove shrinks the gate, may drop items, and destroys the gate.
 */
using UnityEngine;
using System.Collections;

public class JHGateRemove : MonoBehaviour
{
    internal MobSpawnGate closingSpawnGate;
    GameObject effect_closingSpawnGate;

    JHMobMng m_pMobMng;

    public bool m_bActive;
    bool m_bItemSpawn;
    public bool m_bSpawning;

    public void Enter(JHMobMng PMo, MobSpawnGate pGate)
    {
        m_pMobMng = PMo;
        closingSpawnGate = pGate;

        m_bActive = true;

m_bSpawning = false;
	}

    public void Remove(bool bItemSpawn = false)
    {
		m_bItemSpawn = bItemSpawn;

        m_bActive = false;

        StartCoroutine("CloseSpawnGateJH");
    }

    public void Spawn()
    {
        // A second Spawn call is ignored until MobSpawnGateJH clears the flag about a second
        // later.
        if (m_bSpawning) return;

        m_bSpawning = true;

        StartCoroutine("MobSpawnGateJH");
    }

    public void OpenGate()
    {
        // It opens only when this object is inactive, and it activates the object before
        // StartCoroutine, which can't run coroutines on an inactive object.
        if (gameObject.activeSelf) return;

        gameObject.SetActive(true);

        closingSpawnGate.transform.localScale = new Vector2(0, 0);

        StartCoroutine(OpenSpawnGateJH());
    }

    IEnumerator OpenSpawnGateJH()
    {
        yield return new WaitForSeconds(0.1f);

        while(closingSpawnGate.transform.localScale.x < 1)
        { 
            // Growing at 0.54 per second from 0, the scale reaches 1 in about 1.85 s.
            closingSpawnGate.transform.localScale += Vector3.one * 0.54f * Time.deltaTime;

            yield return null;
        }
    }

    IEnumerator CloseSpawnGateJH()
    {
        yield return new WaitForSeconds(1);

        // The effect is parented to the gate, so it follows the gate as it shrinks.
        effect_closingSpawnGate = (GameObject)Instantiate(m_pMobMng.one.effects[7], closingSpawnGate.transform.position, Quaternion.identity);
        effect_closingSpawnGate.transform.parent = closingSpawnGate.transform;

        effect_closingSpawnGate.SetActive(true);

        while (closingSpawnGate.transform.localScale.x > 0.2f)
        {
            // Shrinking at 0.24 per second from 1 down to 0.2 takes about 3.3 s.
            closingSpawnGate.transform.localScale -= Vector3.one * 0.24f * Time.deltaTime;

            yield return null;
        }

        m_pMobMng.one.oneShooterRoot.myAudio_effect.PlayOneShot(m_pMobMng.one.oneShooterRoot.audioClips[22] , 0.4f);
        GameObject effect_holyFire = effect_closingSpawnGate.transform.Find("HolyFireStrike").gameObject;
        if (effect_holyFire != null)
        {
            // Unparented so the fire is not destroyed with the gate.
            effect_holyFire.transform.parent = null;
            effect_holyFire.SetActive(true);
        }

        if (m_bItemSpawn)
        {
            // Random.Range on ints excludes the upper bound, so 1 or 2 items drop, each of type 0
            // or 1, 0.2 s apart.
            int Ra = Random.Range(1, 3);
            for (int i = 0; i < Ra; i++)
            {
                int Ra2 = Random.Range(0, 2);

                if (Ra2 == 0)
                {
                    // Items go through each global manager that exists, so if both exist each drop
                    // is created twice.
                    if (null != JHMinaGlobalMng.I)
                    {
                        JHMinaGlobalMng.I.m_pItem_Src.Create(transform.gameObject, 0);
                    }

                    if (null != VELSALIXGlobalMng.I)
                    {
                        VELSALIXGlobalMng.I.m_pItemMng_Src.Create(transform.gameObject, 0);
                    }
                }
                else
                {
                    if (null != JHMinaGlobalMng.I)
                    {
                        JHMinaGlobalMng.I.m_pItem_Src.Create(transform.gameObject, 1);
                    }

                    if (null != VELSALIXGlobalMng.I)
                    {
                        VELSALIXGlobalMng.I.m_pItemMng_Src.Create(transform.gameObject, 1);
                    }
                }

                yield return new WaitForSeconds(0.2f);
            }
        }

        // The gate is detached before ResetMyMobSpawnGates runs and before it is destroyed.
        closingSpawnGate.transform.parent = null;
        int _tRemain = MobSpawnGateManager.oneThis.ResetMyMobSpawnGates();
        Destroy(closingSpawnGate.gameObject);

        yield return new WaitForSeconds(1);

        Destroy(effect_closingSpawnGate);

        closingSpawnGate = null;
    }

    IEnumerator MobSpawnGateJH()
    {
        // Uses the same effect as closing, but the gate stays in place.
        effect_closingSpawnGate = (GameObject)GameObject.Instantiate(m_pMobMng.one.effects[7], closingSpawnGate.transform.position, Quaternion.identity);
        effect_closingSpawnGate.transform.parent = closingSpawnGate.transform;

        effect_closingSpawnGate.SetActive(true);
        m_pMobMng.one.oneShooterRoot.myAudio_effect.PlayOneShot(m_pMobMng.one.oneShooterRoot.audioClips[39] , 0.3f);

        GameObject effect_holyFire = effect_closingSpawnGate.transform.Find("HolyFireStrike").gameObject;
        if (effect_holyFire != null)
        {
            effect_holyFire.transform.parent = null;
            effect_holyFire.SetActive(true);
        }

        int _tRemain = MobSpawnGateManager.oneThis.ResetMyMobSpawnGates();

        yield return new WaitForSeconds(1);

        Destroy(effect_closingSpawnGate);

        m_bSpawning = false;
    }

    void Update()
    {

    }
}
