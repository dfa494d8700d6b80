/*
 * Runs the pillar-break sequence as a level counter driven by Update while m_bActive is set. Enter
 * must run first to reset the level and timer and to cache renderers for the big stick and every
 * sub stick. Level 0 starts BrokeBigStick once. That coroutine shakes, pulses, reddens and
 * explodes the big stick, then advances to level 1 and destroys the ground piece. Level 1 starts
 * one delayed BrokeSubStick per sub stick and waits until every slot has been nulled. Level 2 then
 * advances almost at once.
 */
using UnityEngine;
using System.Collections;

public class JHMinaMap : MonoBehaviour {

    public GameObject m_pBigStick;
    public GameObject m_pBigStickSub;
    public GameObject m_pUnder;

    public GameObject[] m_pSubStick;
    JHMinaBigStick m_pBigShake;

    MeshRenderer m_pBigStick_Mesh;
    MeshRenderer[] m_pSubStick_Mesh;

    public BossPangsManager myBossPangMng;

    public Material m_pPillarRed_Mate;

    float m_fCurrTime;

    /// <summary>
    /// 0 is the big stick, 1 is the sub sticks and 2 is a pass-through; Update does nothing from
    /// level 3 on.
    /// </summary>
    int m_nLevel;

    /// <summary>
    /// Lets each level launch its coroutines once. Update clears it on launch, and BrokeBigStick
    /// sets it again together with the level change.
    /// </summary>
    bool m_bStartSwtich;
    bool m_bSubCheck;

    internal bool m_bActive;
    public void Enter()
    {
        m_nLevel = 0;
        m_fCurrTime = 0.0f;
        m_bStartSwtich = true;
        m_bSubCheck = false;
        m_pBigStick_Mesh = m_pBigStick.GetComponent<MeshRenderer>();
        m_pBigShake = m_pBigStick.GetComponent<JHMinaBigStick>();

        // Sized to m_pSubStick so the same index works in both arrays inside BrokeSubStick.
        m_pSubStick_Mesh = new MeshRenderer[m_pSubStick.Length];

        for (int i = 0; i < m_pSubStick_Mesh.Length; i++)
        {
            m_pSubStick_Mesh[i] = m_pSubStick[i].GetComponent<MeshRenderer>();
        }
    }
	// Update is called once per frame
	void Update () {
        if (!m_bActive)
        {
            return;
        }
        if (m_bStartSwtich)
        {
            // Time only accumulates on frames where the switch is set, so in practice it grows by
            // one frame per stage start.
            m_fCurrTime += Time.deltaTime;
        }

        switch (m_nLevel)
        {
            case 0:
                if (m_bStartSwtich)
                {
                    // The flag is cleared before the coroutine starts, so the next frame cannot
                    // start a second copy.
                    m_bStartSwtich = false;
                    StartCoroutine(BrokeBigStick());
                }
                break;
            case 1:
                if (m_bStartSwtich)
                {
                    m_bStartSwtich = false;
                    for (int i = 0; i < m_pSubStick.Length; i++)
                    {
                        // Each stick waits its own random 0.2 to 2.0 s, so the sticks break in a
                        // staggered order.
                        StartCoroutine(BrokeSubStick(i, Random.Range(0.2f, 2.0f)));
                    }
                }
                // Every slot starts out counted as gone, and any remaining non-null slot clears
                // the flag. The slots are emptied by BrokeSubStick.
                m_bSubCheck = true;
                for (int i = 0; i < m_pSubStick.Length; i++)
                {
                    if (m_pSubStick[i] != null)
                    {
                        m_bSubCheck = false;
                    }
                }
                if (m_bSubCheck)
                {
                    m_nLevel++;
                }
                break;
            case 2:
                {
                    // m_fCurrTime has already grown during earlier stage starts, so this normally
                    // passes on the first frame at level 2.
                    if (m_fCurrTime > 0.0f)
                    {
                        m_nLevel++;
                    }
                }
                break;
        }
	}

    public IEnumerator   BrokeBigStick()
    {
        // Order and timing: shake, then 1.5 s, then the SetKung broadcast on the sub object, then
        // 1 s, then an effect and the red material.
        m_pBigShake.Shake();
        yield return new WaitForSeconds(1.5f);

        m_pBigStickSub.BroadcastMessage("SetKung");
        yield return new WaitForSeconds(1.0f);

   
        GameObject goo0 = theOne.oneThis.effects[7];
        GameObject go2 = Instantiate(goo0, m_pBigStick.transform.position, goo0.transform.rotation) 
                                     as GameObject;
        // The effect prefab from theOne is spawned at five times unit scale on the stick.
        go2.transform.localScale = new   Vector3(5,5,5);
        go2.SetActive(true);

        m_pBigStick_Mesh.material = m_pPillarRed_Mate;
        Color pTColor = m_pBigStick_Mesh.material.color;
        yield return new WaitForSeconds(1.0f);
        yield return 0;

        float fTTime = 0.0f;
        // The color is written before it is eased, so the first frame shows the red material's own
        // color. Each frame moves about 4% toward red, and after 3.5 s the color is snapped to
        // exactly red.
        while (fTTime < 3.5f)
        {
            m_pBigStick_Mesh.material.color = pTColor;
            pTColor.r = Mathf.SmoothStep(pTColor.r, Color.red.r, 0.12F);
            pTColor.g = Mathf.SmoothStep(pTColor.g, Color.red.g, 0.12F);
            pTColor.b = Mathf.SmoothStep(pTColor.b, Color.red.b, 0.12F);
            pTColor.a = Mathf.SmoothStep(pTColor.a, Color.red.a, 0.12F);
            yield return 0;
            fTTime += Time.deltaTime;
        }
        m_pBigStick_Mesh.material.color = Color.red;

	    GameObject go0 = JHMinaGlobalMng.I.m_pEffects[0];
        GameObject go = Instantiate(go0, m_pBigStick.transform.position, go0.transform.rotation) 
                                     as GameObject;
        go.SetActive(true);

        StartCoroutine(theOne.oneThis.oneShooterRoot.ShakeScreen(0.5f, 0.5f));
        m_pBigStick.BroadcastMessage("Explode");
        audio.PlayOneShot(JHMinaGlobalMng.I.audioClips[0]);

       // Within 5 units, only colliders named pillar-w-08 that have a rigidbody are made dynamic.
       // Each is pushed straight away from the stick with impulse 3.5.
       Collider[] thisColliders = Physics.OverlapSphere(m_pBigStick.transform.position, 5.0f);
        for(int i=0;i<thisColliders.Length;++i)
        {
            if(thisColliders[i].name!="pillar-w-08")
            {
                continue;
            }
            if (thisColliders[i].rigidbody != null)
            {
                thisColliders[i].rigidbody.isKinematic = false;
                Vector3 direction = (thisColliders[i].transform.position - m_pBigStick.transform.position).normalized;
                thisColliders[i].rigidbody.AddForce(direction * 3.5f, ForceMode.Impulse);
                // For a push along +z, Cross gives -x and the negation gives +x. Torque about +x
                // tips the top toward +z, so the piece falls away from the stick.
                Vector3 rightDirection = -Vector3.Cross(direction, Vector3.up);
                thisColliders[i].rigidbody.AddTorque(rightDirection * 4.0f, ForceMode.Impulse);
                
            }
             
        }

        // BroadcastMessage delivers Explode before these calls run.
        Destroy(m_pBigStickSub);
        Destroy(m_pBigStick);

        theOne.oneThis.oneShooterRoot.StartFlashScreenC(0.1F, 0.2F);
        // The roll is taken now and used after the 0.5 s wait: values 0 to 49 play clip 3, and 50
        // to 99 play clip 4.
        int nRRan = Random.Range(0, 100);
        
        


        // The next level starts here, so the sub sticks begin breaking while this coroutine keeps
        // running its sounds and destroys m_pUnder.
        m_bStartSwtich = true;
        m_nLevel++;
        myBossPangMng.Go();
        yield return new WaitForSeconds(0.5f);

        if (nRRan < 50)
        {
            audio.PlayOneShot(JHMinaGlobalMng.I.audioClips[3]);
        }
        else
        {
            audio.PlayOneShot(JHMinaGlobalMng.I.audioClips[4]);
        }
        yield return new WaitForSeconds(0.7f);


        StartCoroutine(theOne.oneThis.oneShooterRoot.ShakeScreen(0.8f, 0.8f));
        audio.PlayOneShot(JHMinaGlobalMng.I.audioClips[2]);

        m_pUnder.BroadcastMessage("Explode");

        Destroy(m_pUnder);
    }

    /// <summary>
    /// Breaks one sub stick. It waits the given delay, eases the stick to red over 1 s, plays clip
    /// 5, spawns effect 1 and destroys the stick.
    /// </summary>
    public IEnumerator BrokeSubStick(int nNum, float fTime)
    {
        yield return new WaitForSeconds(fTime);
      
        m_pSubStick_Mesh[nNum].material = m_pPillarRed_Mate;
        Color pTColor = m_pSubStick_Mesh[nNum].material.color;
        yield return 0;

        float fTTime = 0.0f;
        while (fTTime < 1.0f)
        {

            m_pSubStick_Mesh[nNum].material.color = pTColor;
            pTColor.r = Mathf.SmoothStep(pTColor.r, Color.red.r, 0.12F);
            pTColor.g = Mathf.SmoothStep(pTColor.g, Color.red.g, 0.12F);
            pTColor.b = Mathf.SmoothStep(pTColor.b, Color.red.b, 0.12F);
            pTColor.a = Mathf.SmoothStep(pTColor.a, Color.red.a, 0.12F);
            yield return 0;
            fTTime += Time.deltaTime;
        }
        m_pSubStick_Mesh[nNum].material.color = Color.red;
        yield return 0;
        audio.PlayOneShot(JHMinaGlobalMng.I.audioClips[5]);


		GameObject go0 = JHMinaGlobalMng.I.m_pEffects[1];
        GameObject go = Instantiate(go0, m_pSubStick[nNum].transform.position, go0.transform.rotation) 
                                                as GameObject;
        go.SetActive(true);
       
        Destroy(m_pSubStick[nNum]);
        // Nulling the slot is what the level 1 check in Update counts as broken.
        m_pSubStick[nNum] = null;
        Destroy(m_pSubStick[nNum]);
        m_pSubStick[nNum] = null;

    }
}
