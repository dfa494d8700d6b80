/*
 * Spawns item prefabs at a given position and keeps an active flag that Enter sets and Destroy
 * clears. Both Create overloads end in the Transform version, which uses the prefab's own
 * rotation. Update only checks the flag.
 */
using UnityEngine;

public class JHItemMng : MonoBehaviour
{
    internal theOne one = null;
    public GameObject[] m_pPrefabs = null;
    public GameObject m_pBigGate_Obj = null;    //Remove때 계속가는문
    internal bool m_bActive = false;

    // Use this for initialization
    public void Enter()
    {
        one = GameObject.Find("theOne").GetComponent<theOne>();

        // m_bActive stays false when m_pBigGate_Obj is unassigned.
        if (m_pBigGate_Obj == null)
        {
            Debug.Log("No Obejct");
            return;
        }

        m_bActive = true;
    }

    public void Create(GameObject pSpawnObjPos, int nPrefabnum = 0)
    {
        Create(pSpawnObjPos.transform, nPrefabnum);
    }

    public void Create(Transform pSpawnObjPos, int nPrefabnum = 0)
    {
        // nPrefabnum must be a valid index into m_pPrefabs.
        GameObject pItem = Instantiate(m_pPrefabs[nPrefabnum], pSpawnObjPos.position, m_pPrefabs[nPrefabnum].transform.rotation) as GameObject;
        pItem.SetActive(true);
    }

    public void Destroy()
    {
        m_bActive = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (m_bActive == false)
            return;
    }
}
