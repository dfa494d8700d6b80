using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// A HUD panel of the game: wigets are its widget groups (looked up by index by the game), and StartFadeNGUIPanel fades
// the whole panel to an alpha over a time. With mustDeactivateAtEnd a panel faded out to 0 is switched off at the end;
// a fade-in switches it on first.
public class NGUIPanel : MonoBehaviour {

	public GameObject[] wigets;

	int count_Fade;
	float currentAlpha = 1f;
	Dictionary<UIWidget, float> widgetFullAlpha = new Dictionary<UIWidget, float>();

	public void StartFadeNGUIPanel (float toAlpha, float duration, bool mustDeactivateAtEnd = false) {
		// Each call starts a new generation; a running fade whose count no longer matches stops,
		// so the latest call wins.
		count_Fade++;
		toAlpha = Mathf.Clamp01(toAlpha);

		if(toAlpha > 0f && !gameObject.activeSelf){
			gameObject.SetActive(true);
		}

		// A coroutine cannot run on an inactive object, so an instant fade or one on an inactive
		// object is applied at once.
		if(duration <= 0f || !gameObject.activeInHierarchy){
			SetAlpha(toAlpha);
			EndFade(toAlpha, mustDeactivateAtEnd);
			return;
		}

		StartCoroutine(FadeNGUIPanel(toAlpha, duration, mustDeactivateAtEnd, count_Fade));
	}

	IEnumerator FadeNGUIPanel (float toAlpha, float duration, bool mustDeactivateAtEnd, int myCount) {
		// This starts from the alpha left by any fade that this one cut short.
		float fromAlpha = currentAlpha;

		float t = 0f;
		while(t < duration){
			if(myCount != count_Fade) yield break;
			SetAlpha(Mathf.Lerp(fromAlpha, toAlpha, t / duration));
			yield return null;
			t += Time.deltaTime;
		}

		if(myCount != count_Fade) yield break;
		SetAlpha(toAlpha);
		EndFade(toAlpha, mustDeactivateAtEnd);
	}

	void EndFade (float toAlpha, bool mustDeactivateAtEnd) {
		if(mustDeactivateAtEnd && toAlpha <= 0f){
			gameObject.SetActive(false);
		}
	}

	// The panels under this object carry the alpha; without a panel, each widget is scaled from the alpha it had at full.
	void SetAlpha (float alpha) {
		UIPanel[] myPanels = GetComponentsInChildren<UIPanel>(true);
		if(myPanels.Length > 0){
			for(int i = 0; i < myPanels.Length; i++){
				myPanels[i].alpha = alpha;
			}
		}else{
			UIWidget[] myWidgets = GetComponentsInChildren<UIWidget>(true);
			for(int i = 0; i < myWidgets.Length; i++){
				float fullAlpha;
				// At alpha 0 the full alpha can't be recovered by division, so the stored one is
				// used, or 1 if never seen. Example: a widget at 0.4 under alpha 0.5 has a full
				// alpha of 0.8.
				if(currentAlpha > 0f){
					fullAlpha = myWidgets[i].alpha / currentAlpha;
					widgetFullAlpha[myWidgets[i]] = fullAlpha;
				}else if(!widgetFullAlpha.TryGetValue(myWidgets[i], out fullAlpha)){
					fullAlpha = 1f;
				}
				myWidgets[i].alpha = Mathf.Clamp01(fullAlpha * alpha);
			}
		}
		currentAlpha = alpha;
	}
}
