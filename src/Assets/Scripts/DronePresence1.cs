/*
 * Reads the child mesh's _TintColor and writes the same value back, waits one frame, then destroys
 * its own game object.
 */
using UnityEngine;
using System.Collections;

public class DronePresence1 : MonoBehaviour {
	MeshRenderer arrowMeshRenderer;

	void Start() {
		arrowMeshRenderer = GetComponentInChildren<MeshRenderer>();
		StartCoroutine(Do());
	}

	IEnumerator Do() {

		Color color = arrowMeshRenderer.material.GetColor("_TintColor");
		arrowMeshRenderer.material.SetColor("_TintColor", color);
		yield return null;
		
		Destroy(gameObject);
		yield return null;
	}
}
