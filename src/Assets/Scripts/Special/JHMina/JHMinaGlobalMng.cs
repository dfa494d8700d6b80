using UnityEngine;

public class JHMinaGlobalMng : MonoBehaviour {
    internal theOne one;
     static JHMinaGlobalMng m_pInstance  = null;
    /// <summary>
    /// Looks up the first active instance on first use and caches it. The lookup is repeated on
    /// each access until one is found, and returns null in the meantime.
    /// </summary>
    public static JHMinaGlobalMng I
    {
        get
        {
            if (m_pInstance == null)
            {
                m_pInstance = FindObjectOfType(typeof(JHMinaGlobalMng)) as JHMinaGlobalMng;

                if (m_pInstance == null)
                {
                   return null;
                }
            }
            return m_pInstance;
        }
    }

    internal bool m_bActive;

    public GameObject m_pMobMng_Obj;
    internal JHMinaMobMng m_pMobMng_Src;

    public GameObject m_pMap_Obj;
    internal JHMinaMap m_pMap_Src;

    public GameObject[] m_pEffects;
    
    public GameObject m_pItem_Obj;
    internal JHItemMng m_pItem_Src;


    internal UILabel myHPUILabel;
    internal UISprite myHPUIFill;

    public AudioClip[] audioClips;
	// Use this for initialization
	void Start () {
        
        if (null == m_pMobMng_Obj)
        {
            Debug.Log("No Obejct");
            return;
        }

        m_bActive = true;

        one = GameObject.Find("theOne").GetComponent<theOne>();
        m_pMap_Src      = m_pMap_Obj.GetComponent<JHMinaMap>();
        m_pItem_Src     = m_pItem_Obj.GetComponent<JHItemMng>();
         
        // Enter has to run before the map's Update can use its cached renderers and its stage
        // counter.
        m_pMap_Src.Enter();
	}


	// Update is called once per frame
	void Update () {
	    
	}
    public void GameEnd()
    {
        m_bActive = false;
    }
}
