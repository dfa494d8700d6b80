using UnityEngine;
using System.Collections;

// Makes the mob spawn gates of a JHMobMng wave: Do(mng) puts a copy of gate0 (a gate with MobSpawnGate and JHGateRemove)
// on each of gatePoints, in turn, as the manager's m_pGate_Obj[0..m_nMaxGate-1], under this object.
public class JHSimpleGateDuple : MonoBehaviour {

	public GameObject gate0;
	public Transform[] gatePoints;

	public void Do (JHMobMng mng) {
		for (int i = 0; i < mng.m_nMaxGate; i++) {
			Transform point = gatePoints[i % gatePoints.Length];
			GameObject gate = Instantiate(gate0, point.position, point.rotation) as GameObject;
			gate.name = gate0.name + i.ToString();
			gate.transform.parent = transform;
			gate.SetActive(true);
			mng.m_pGate_Obj[i] = gate;
		}
	}
}
