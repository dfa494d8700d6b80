using UnityEngine;
using System.Collections;

// The app manager of the JA framework, one per scene (JAManager.I): says whether the player may move the camera
// (m_bUseCam: camera control is in use; m_bCamMove: it is allowed now) and holds the player's data (myData).
public class JAManager : MonoBehaviour {

	private static JAManager m_pInstance = null;
	public static JAManager I
	{
		get
		{
			if(null == m_pInstance)
			{
				m_pInstance = FindObjectOfType(typeof(JAManager)) as JAManager;
			}
			return m_pInstance;
		}
	}

	public bool m_bCamMove = true;
	public bool m_bUseCam = true;
	public JAData myData = new JAData();

	void Awake () {
		if(m_pInstance == null) m_pInstance = this;
	}

	void OnDestroy () {
		if(m_pInstance == this) m_pInstance = null;
	}
}

// The player's data of the JA framework.
[System.Serializable]
public class JAData {
	public JAManage manage = new JAManage();
}

[System.Serializable]
public class JAManage {
	public JAMyInfo m_stMyInfo = new JAMyInfo();
}

[System.Serializable]
public class JAMyInfo {
	public string m_sName = "Player";
}
