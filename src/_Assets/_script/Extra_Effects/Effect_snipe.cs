/*
 * Drives a charge-up ring from the shooter root's holdShootRate each frame. It also spins or
 * freezes the lock-on ring on the followed target.
 */
using UnityEngine;
using System.Collections;

public class Effect_snipe : MonoBehaviour 
{
	MeshRenderer myMeshRenderer;
	float rate;
	public Color normalColor;
	public Color disableColor;

	void Start () 
	{
		// Start runs before the first Update, so the renderer is found in time.
		myMeshRenderer = GetComponentInChildren<MeshRenderer>();
	}
	
	IEnumerator RepeatDo()
	{
		while(true)
		{
			float duration = 2;
			for(float f = 0; f < duration; f += Time.deltaTime)
			{
				if(theOne.oneThis.oneShooterRoot.isHoldShoot == true)
				{
					myMeshRenderer.enabled = true;
				}
				else
				{
					myMeshRenderer.enabled = false;
				}
				myMeshRenderer.GetComponent<simpleRotate>().rotateSpeedZ = 400 * f;
				myMeshRenderer.transform.localScale = Vector3.one * (duration - f + 1);
				yield return null;
			}
		}
	}
	
	void Update()
	{
		if(theOne.oneThis.oneShooterRoot.isHoldShoot == true)
		{
			myMeshRenderer.enabled = true;
		}
		else
		{
			myMeshRenderer.enabled = false;
		}
		
		float prev = rate;
		rate = theOne.oneThis.oneShooterRoot.holdShootRate;
		// prev becomes this frame's change in rate, and it starts from a field value of 0.
		prev = rate - prev;
		
		// The ring shrinks as the charge fills. A rate of 0 gives 4.8, 0.5 gives 3.6 and 1 gives
		// 2.4.
		myMeshRenderer.transform.localScale = Vector3.one * 2.4f * (2 - rate);
		float rotateSpeedZ = (1 - rate) * 400;
		
		if(rate == 1)
		{
			// This needs a SimpleFollow target that carries a ShootableObject with an
			// effect_lockOn child, or it throws.
			GetComponent<SimpleFollow>().theTarget.GetComponent<ShootableObject>().effect_lockOn.GetComponentInChildren<simpleRotate>().rotateSpeedZ = 0;
		}
		else
		{
			GetComponent<SimpleFollow>().theTarget.GetComponent<ShootableObject>().effect_lockOn.GetComponentInChildren<simpleRotate>().rotateSpeedZ = 100;
			// A falling or unchanged rate uses disableColor and slows the spin to 40%. For
			// example, at a rate of 0.5 the spin is 200, or 80 when not rising.
			if(prev <= 0)
			{
				myMeshRenderer.material.SetColor("_TintColor",  disableColor);
				rotateSpeedZ *= 0.4f;
			}
			else
			{
				myMeshRenderer.material.SetColor("_TintColor",  normalColor);
			}
		}
		
		myMeshRenderer.GetComponent<simpleRotate>().rotateSpeedZ = rotateSpeedZ;
	}
}
