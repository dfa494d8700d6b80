using UnityEngine;
using System.Collections;

// The prefab maker of the JA framework (JAPrefabMng.I): CreatePrefab puts a copy of a listed prefab, by name, under the object
// named parentName (at its origin), gives it a name and a text for its label if asked, and destroys it after lifeTime seconds
// (0 or less: it stays).
public class JAPrefabMng : MonoBehaviour {

	private static JAPrefabMng m_pInstance = null;
	public static JAPrefabMng I
	{
		get
		{
			// Falls back to a scene search when used before Awake has run; stays null while no
			// manager exists.
			if(null == m_pInstance)
			{
				m_pInstance = FindObjectOfType(typeof(JAPrefabMng)) as JAPrefabMng;
			}
			return m_pInstance;
		}
	}

	public GameObject[] m_pJianPrefabs;

	void Awake () {
		if(m_pInstance == null) m_pInstance = this;
	}

	void OnDestroy () {
		// Clears the slot only if this copy is the one registered in it.
		if(m_pInstance == this) m_pInstance = null;
	}

	public GameObject CreatePrefab (string parentName, E_JA_RESOURCELOAD eLoad, string prefabName, float lifeTime, string newName, string labelText) {
		GameObject prefab = FindPrefab(eLoad, prefabName);
		if(prefab == null){
			Debug.Log("JAPrefabMng: no prefab " + prefabName);
			return null;
		}

		GameObject go = Instantiate(prefab) as GameObject;
		go.name = string.IsNullOrEmpty(newName) ? prefab.name : newName;

		GameObject parent = string.IsNullOrEmpty(parentName) ? null : GameObject.Find(parentName);
		// With no parent given or found, the copy stays at the scene root, keeping the prefab's
		// own position.
		if(parent != null){
			go.transform.parent = parent.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localRotation = Quaternion.identity;
			go.transform.localScale = Vector3.one;
			// Only the root object takes the parent's layer; its children keep theirs.
			go.layer = parent.layer;
		}

		if(!string.IsNullOrEmpty(labelText)){
			UILabel label = go.GetComponentInChildren<UILabel>();
			if(label != null) label.text = labelText;
		}

		// Activated only after placing and labelling, so a prefab stored inactive comes alive
		// already set up.
		go.SetActive(true);

		if(lifeTime > 0f){
			Destroy(go, lifeTime);
		}
		return go;
	}

	GameObject FindPrefab (E_JA_RESOURCELOAD eLoad, string prefabName) {
		GameObject[] prefabs = null;
		switch(eLoad){
			case E_JA_RESOURCELOAD.E_JIAN: prefabs = m_pJianPrefabs; break;
		}
		if(prefabs == null) return null;

		for(int i = 0; i < prefabs.Length; i++){
			if(prefabs[i] != null && prefabs[i].name == prefabName) return prefabs[i];
		}
		return null;
	}
}
