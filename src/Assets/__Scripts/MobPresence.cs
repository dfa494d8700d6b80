/*
 * Fades the tint alpha of the first child mesh renderer in over 0.6 seconds and back out over 0.6
 * seconds, then destroys this object.
 */
using UnityEngine;
using System.Collections;


/// <summary>
/// Mob presence. mob picked effect
/// </summary>
public class MobPresence : MonoBehaviour {

    MeshRenderer arrowMeshRenderer;
	
	void Start () {
		arrowMeshRenderer = GetComponentInChildren<MeshRenderer>();
		StartCoroutine(Do());
	}

    IEnumerator Do()
    {
        Color color = arrowMeshRenderer.material.GetColor("_TintColor");
        for (float i = 0; i < .6f; i += Time.deltaTime)
        {
            // Alpha is elapsed seconds over 0.6, so at 0.3 seconds it is 0.5.
            color.a = i / .6f;
            arrowMeshRenderer.material.SetColor("_TintColor", color);
            yield return null;
        }
        for (float i = .6f; i > 0; i -= Time.deltaTime)
        {
            color.a = i / .6f;
            arrowMeshRenderer.material.SetColor("_TintColor", color);
            yield return null;
        }
        Destroy(gameObject);
    }
}
