/*
 * Drives an expanding, fading mesh that pulses the big stick. SetKung resets the mesh to 0.1 scale
 * at half alpha, calls Big on the stick and plays clip 1. From then on, Update grows the scale
 * while alpha falls 0.6 per second. Each time alpha drops below 0.1, the mesh restarts, pulses the
 * stick again, plays the clip, and grows faster and larger.
 */
using UnityEngine;

public class JHMinaKungKung : MonoBehaviour {
    bool m_bKung;
    Color m_pColor;

    public MeshRenderer m_pMesh;

    Vector3 m_stScale;

    public GameObject m_pBig_Obj;
    JHMinaBigStick m_pBig_Src;
    float m_fSpeed = 0.12f;
    float m_fMaxScale = 2.0f;

	// Use this for initialization
	void Start () {
        m_pMesh = transform.GetComponent<MeshRenderer>();
        m_pColor = m_pMesh.material.color;
        m_pColor.a = 0.5f;
        m_pMesh.material.color = m_pColor;

        m_stScale = transform.localScale;
        // The start size is always 0.1 regardless of the scene scale.
        m_stScale = new Vector3(0.1f, 0.1f, 0.1f);
        transform.localScale = m_stScale;
        m_fSpeed = 0.12f;

        m_fMaxScale = 2.0f;


        m_pBig_Src = m_pBig_Obj.GetComponent<JHMinaBigStick>();
	}

    public void SetKung()
    {


        m_bKung = true;
        m_pColor.a = 0.5f;
        m_pMesh.material.color = m_pColor;
        m_stScale = transform.localScale;
        m_stScale = new Vector3(0.1f, 0.1f, 0.1f);
        transform.localScale = m_stScale;

        m_pBig_Src.Big();

        audio.PlayOneShot(JHMinaGlobalMng.I.audioClips[1]);
    }
	// Update is called once per frame
	void Update () {
        if (!m_bKung)
        {
            return;
        }

        // The target is 2.2 plus a tenth of m_fMaxScale, which is 2.4 at first. With t at 0.12,
        // each frame covers about 4% of the remaining gap.
        m_stScale.x = Mathf.SmoothStep(m_stScale.x, 2.2f + m_fMaxScale / 10.0f, m_fSpeed);
        m_pColor.a -= (0.6f * Time.deltaTime);

        // Starting at 0.5 and losing 0.6 per second, alpha crosses 0.1 after about 0.67 s. Each
        // cycle adds 0.008 to the step and 0.006 to the target size.
        if (m_pColor.a < 0.1f)
        {
            m_pBig_Src.Big();
            m_stScale.x = 0.1f;
            m_pColor.a = 0.5f;
            m_fSpeed += 0.008f;
            m_fMaxScale += 0.06f;
            audio.PlayOneShot(JHMinaGlobalMng.I.audioClips[1]);
        }

        m_stScale.y = m_stScale.x; 
        m_stScale.z = m_stScale.x;
        m_pMesh.material.color = m_pColor;


        transform.localScale = m_stScale;
	}
}
