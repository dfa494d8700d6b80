/*
 * A black overlay that fades in or out. AlphaChange swaps to the transparent material, stops any
 * running fade and starts ChangeAlpha. ChangeAlpha steps alpha by deltaTime each frame, so a full
 * fade takes about one second, then snaps alpha to exactly 1 or 0. Fading to 1 restores the opaque
 * material.
 */
using UnityEngine; 
using System.Collections;
using System.Collections.Generic;

public class Object_Blind : MonoBehaviour
{
	protected shooterRoot shrt;
	MeshRenderer myMeshRenderer;
	public Material myBlack, myBlackTrans;
	Color myColor;
	Coroutine ChangeCRT;
	public float Alpha = 1.0f;

	protected void Start()
	{
		shrt = theOne.oneThis.oneShooterRoot;

		myMeshRenderer = GetComponent<MeshRenderer>();
		myMeshRenderer.material = myBlack;
		
		myColor = myMeshRenderer.material.GetColor("_Color");
		myColor.a = Alpha;
		myMeshRenderer.material.SetColor("_Color", myColor);
	}
	
	internal void AlphaChange(bool show) // OnOff
	{
		Debug.Log ("AlphaChange = " +show);
		if (show == true)
		{
			// Calls that ask for the alpha already reached return early and do not restart a fade.
			if (myColor.a == 1)
				return;
		}
		else
		{
			if (myColor.a == 0)
				return;
		}
		
		// Stopping the previous fade keeps two coroutines from writing alpha at once; the new fade
		// starts from the current alpha, e.g. 0.4 fading in takes about 0.6 s.
		if (ChangeCRT != null)
		{
			StopCoroutine(ChangeCRT);
		}
		
		myMeshRenderer.material = myBlackTrans;
		ChangeCRT = StartCoroutine(ChangeAlpha(show));
	}
	
	
	IEnumerator ChangeAlpha(bool OnOff) // false, true라면 Current부터 0 까지 
	{
		Debug.Log ("Start Coroutine: ChangeAlpha " + OnOff);
		float startAlpha = myColor.a;
		if (OnOff == true)
		{
			float rate = startAlpha;
			while(rate < 1)
			{
				if (rate > 1)
					rate = 1;
				myColor.a = rate;
				myMeshRenderer.material.SetColor("_Color", myColor);
				
				yield return null;
				
				rate += Time.deltaTime;
			}
		}
		else
		{
			float rate = startAlpha;
			while(rate > 0)
			{
				if (rate < 0)
					rate = 0;
				myColor.a = rate;
				myMeshRenderer.material.SetColor("_Color", myColor);
				
				yield return null;
				
				rate -= Time.deltaTime;
			}
		}
		yield return null;


		if (OnOff == true)
		{
			myColor.a = 1;
			myMeshRenderer.material.SetColor("_Color", myColor);
			myMeshRenderer.material = myBlack;
		}
		else
		{
			myColor.a = 0;
			myMeshRenderer.material.SetColor("_Color", myColor);
		}

		Debug.Log ("End Coroutine: ChangeAlpha " + OnOff);
	}





}
