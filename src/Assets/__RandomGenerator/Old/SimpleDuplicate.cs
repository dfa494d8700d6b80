using UnityEngine;
using System.Collections;

// Spawner: Do() makes quantitys[i] copies of go0s[i], beside the original (same parent, place and turn), and wakes them.
public class SimpleDuplicate : MonoBehaviour {

	public GameObject[] go0s;
	public int[] quantitys;

	public void Do () {
		int count = Mathf.Min(go0s.Length, quantitys.Length);

		for(int i = 0; i < count; i++){
			GameObject go0 = go0s[i];
			if(go0 == null) continue;

			for(int n = 0; n < quantitys[i]; n++){
				GameObject go = Instantiate(go0, go0.transform.position, go0.transform.rotation) as GameObject;
				go.name = go0.name + "_" + n.ToString();
				go.transform.parent = go0.transform.parent;
				go.SetActive(true);
			}
		}
	}
}
