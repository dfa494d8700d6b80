/*
 * Fade collects every material of every renderer below into one flat array, together with every
 * active widget, and records their starting alphas. It lowers all of them linearly to zero over
 * duration (1 s), then destroys the object. For example, an alpha of 0.8 reads 0.4 at 0.5 s.
 */
using UnityEngine;
using System.Collections;

// Do(): fades its object (renderers and widgets under it) to transparent, then destroys it.
public class SelfDestroy_Transparent : MonoBehaviour {

	float duration = 1.0f;

	public void Do () {
		StartCoroutine("Fade");
	}

	IEnumerator Fade () {

		Renderer[] myRenderers = GetComponentsInChildren<Renderer>();
		int length = 0;
		for(int i = 0; i < myRenderers.Length; i++){
			length += myRenderers[i].materials.Length;
		}
		Material[] allMaterials = new Material[length];
		int index = 0;
		for(int i = 0; i < myRenderers.Length; i++){
			Material[] materials = myRenderers[i].materials;
			for(int j = 0; j < materials.Length; j++){
				allMaterials[index] = materials[j];
				index++;
			}
		}
		// Start colours are kept so each frame lerps from the original alpha, not from the
		// previous frame's.
		Color[] fromColors = new Color[length];
		for(int i = 0; i < length; i++){
			fromColors[i] = allMaterials[i].color;
		}

		// Without the true argument, only active widgets are faded.
		UIWidget[] myWidgets = GetComponentsInChildren<UIWidget>();
		float[] fromAlphas = new float[myWidgets.Length];
		for(int i = 0; i < myWidgets.Length; i++){
			fromAlphas[i] = myWidgets[i].alpha;
		}

		float t = 0f;
		while(t < duration){
			float rate = t / duration;
			for(int i = 0; i < length; i++){
				Color color = fromColors[i];
				color.a = Mathf.Lerp(fromColors[i].a, 0f, rate);
				allMaterials[i].color = color;
			}
			for(int i = 0; i < myWidgets.Length; i++){
				myWidgets[i].alpha = Mathf.Lerp(fromAlphas[i], 0f, rate);
			}
			yield return null;
			t += Time.deltaTime;
		}

		Destroy(gameObject);
	}
}
