/*
 * While switched on, keeps one copy of effect 3 at m_pLight and replaces it with a fresh instance
 * every 0.3 s. OffLight destroys the current copy and stops the cycle. OnLight and OffLight both
 * return early when m_pLight is unset.
 */
using UnityEngine;

public class JHMinaSubStick : MonoBehaviour {
    public GameObject m_pLight;
    public GameObject m_pSave;

    bool m_bOn;

    float m_fCurrTime;
    bool m_bPing;

	// Use this for initialization
	void Start () {
	
	}
    public void OnLight()
    {
        if (null == m_pLight)
        {
            return;
        }

        m_bOn = true;
		GameObject goo0 = JHMinaGlobalMng.I.m_pEffects[3];
        GameObject goo = Instantiate(goo0, m_pLight.transform.position, m_pLight.transform.rotation) as GameObject;
        // m_pSave holds the single live copy that the next replacement or OffLight destroys.
        m_pSave = goo;
        goo.SetActive(true);
        m_fCurrTime = 0.0f;

        m_bPing = true;
    }
    public void OffLight()
    {
        if (null == m_pLight)
        {
            return;
        }

        Destroy(m_pSave);
        m_bOn = false;
    }
	// Update is called once per frame
	void Update () {
        if (m_bOn)
        {
            m_fCurrTime += Time.deltaTime;
            // The old copy is destroyed before the new one is made, so only one instance exists at
            // a time, restarted about three times a second.
            if (m_fCurrTime > 0.3f)
            {
                Destroy(m_pSave);
			   GameObject goo0 = JHMinaGlobalMng.I.m_pEffects[3];
                GameObject goo = Instantiate(goo0, m_pLight.transform.position, m_pLight.transform.rotation) as GameObject;
                m_pSave = goo;
                goo.SetActive(true);
                m_fCurrTime = 0.0f;
            }
        }

	}
}
