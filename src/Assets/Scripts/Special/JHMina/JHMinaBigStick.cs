/*
 * Pulses the object's uniform scale each time Big is called. Big raises the target x scale by 0.2,
 * and BigUpdate eases the scale toward that target every frame. Once the scale is within 0.03 of
 * the target, a new target 0.15 below the current size is set, and the scale eases back down
 * toward it. Shake only records the start time, the local position and the up-down flag.
 */
using UnityEngine;

public class JHMinaBigStick : MonoBehaviour {
    Vector3 offset = new Vector3 (0,0,0);
    float amp   =	0.015f;	// hover amp
    float freq  =	15f;	// freq

    // Shake
    private float   m_fCurrTime;
    private bool    PingPh;

    private float updownDecaytime;
    private float leftrightDecaytime;
    private Vector3 position;
    private float startTime;
    private float phase;
    private bool updown;
    private bool leftright;


    Vector3 m_stScale;
    Vector3 m_stSaveScale;

    bool m_bBig;
    bool m_bPing;
	// Use this for initialization
	void Start () {
        m_bBig = false;
        m_stScale = transform.localScale;
        m_stSaveScale = m_stScale;
	}
     /// <summary>
     /// This re-arms the grow phase even if a previous pulse is still settling. The target grows
     /// from the saved value, not from the current scale.
     /// </summary>
     public void Big()
    {
        m_stSaveScale.x += 0.2f;
        m_bBig = true;
        m_bPing = true;
    }

    void BigUpdate()
    {
        if (!m_bBig)
        {
            return;
        }

        if (m_bPing == true)
        {
            // With t fixed at 0.4, SmoothStep moves 0.352 of the remaining distance each frame.
            // For example, going from 1.0 toward 1.2 gives 1.0704. The scale only approaches the
            // target, so the 0.03 test below is what ends this phase.
            m_stScale.x = Mathf.SmoothStep(m_stScale.x, m_stSaveScale.x, 0.4f);
            m_stScale.y = m_stScale.x;
            m_stScale.z = m_stScale.x;

             transform.localScale = m_stScale;

            if (Mathf.Abs(m_stScale.x - m_stSaveScale.x) < 0.03f)
            {
                // Settling 0.15 below a target that was raised by 0.2 leaves the stick about 0.05
                // larger after each pulse.
                m_stSaveScale.x = m_stScale.x - 0.15f;
                m_bPing = !m_bPing;
            }
        }
        else
        {
            // With t at 0.25, each frame covers 0.15625 of the remaining gap. This phase lasts
            // until the next Big call.
            m_stScale.x = Mathf.SmoothStep(m_stScale.x, m_stSaveScale.x, 0.25f);
            m_stScale.y = m_stScale.x;
            m_stScale.z = m_stScale.x;
            transform.localScale = m_stScale;
        }
    }
    public void Shake()
    {
        startTime    = Time.time;
        updownDecaytime  = 10 + Time.fixedTime - startTime;
        position     = (transform.gameObject as GameObject).transform.localPosition;
        updown = true;
    } 
	// Update is called once per frame
	void Update () {
        BigUpdate();
	}

    void FixedUpdate()
    {
        float up;
        Vector3 uv;
    }
}
