using UnityEngine;

public class VELSALIXGlobalMng : MonoBehaviour
{
    private static VELSALIXGlobalMng m_pInstance = null;
    public static VELSALIXGlobalMng I
    {
        get
        {
            // A found instance is cached. While none exists, each access searches the scene again.
            if (null == m_pInstance)
            {
                m_pInstance = FindObjectOfType(typeof(VELSALIXGlobalMng)) as VELSALIXGlobalMng;
                if (null == m_pInstance)
                {
                    return null;
                }
            }

            return m_pInstance;
        }
    }

    //---------------------------------------- global object declare
    internal theOne one = null;
    internal bool m_bActive = false;

    //---------------------------------------- local object declare
    public GameObject m_pMobMng_Obj = null;
    internal JHMobMng m_pMobMng_Src = null;

    public GameObject m_pItemMng_Obj = null;
    internal JHItemMng m_pItemMng_Src = null;

    //플레이어 출력 위치
    public GameObject m_pPlayerStartPoint;

    public string ClearAutoPlayName;

    //---------------------------------------- Init func by unity
    // Use this for initialization
    void Start()
    {
        // If either object is missing, Start returns before setting m_bActive, so Update does
        // nothing.
        if (m_pMobMng_Obj == null || m_pItemMng_Obj == null)
        {
            Debug.Log("No Object");
            return;
        }

        one = GameObject.Find("theOne").GetComponent<theOne>();
        m_pMobMng_Src = m_pMobMng_Obj.GetComponent<JHMobMng>();
        m_pItemMng_Src = m_pItemMng_Obj.GetComponent<JHItemMng>();

        //Enter
        m_pMobMng_Src.Enter();
        m_pItemMng_Src.Enter();

        m_bActive = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (m_bActive == false)
            return;

        // Reapplied every frame while active.
        one.oneShooterRoot.wannaNoiseRange = 55;
    }

    public void GameEnd()
    {
        // Clearing the flag stops Update from setting the noise range again.
        m_bActive = false;
        theOne.oneThis.oneShooterRoot.externalAutoPlayName = ClearAutoPlayName;   // 오토플레이 씬의 이름 넣어줘
        theOne.oneThis.oneShooterRoot.StartAutoPlay("external");
    }
}
