/*
 * After the initial delay, loops forever: it fades the first material's _TintColor from colorA to
 * colorB over termToB, holds for delayAtB, fades back over termToA, then holds for delayAtA.
 */
using UnityEngine;
using System.Collections;


public class Effect_ColorChange : MonoBehaviour {
	
	public Color colorA;
	public Color colorB;

	public float termToB = 1f;
	public float termToA = 1f;
	
	public float delayAtB;
	public float delayAtA;
	
	public float delay;

	void Start() {
		StartCoroutine(RepeatDo());
	}
	
	IEnumerator RepeatDo () {
		
		yield return new WaitForSeconds(delay);

		while(true){
			float time = 0f;

			while(time < termToB){
				Color idealColor = Color.Lerp(colorA, colorB, time / termToB);
				
				renderer.materials[0].SetColor("_TintColor", idealColor);
				
				yield return null;


				// Time advances after the yield, so the first frame shows exactly the start
				// colour. The loop ends once time reaches the term, so the last frame stops just
				// short of the end colour.
				time += Time.deltaTime;
			}

			yield return new WaitForSeconds(delayAtB);
			
			time = 0f;
			while(time < termToA){
				Color idealColor = Color.Lerp(colorB, colorA, time / termToA);
				
				renderer.materials[0].SetColor("_TintColor", idealColor);
				
				yield return null;
				
				
				time += Time.deltaTime;
			}

			yield return new WaitForSeconds(delayAtA);
		}
	}
}
