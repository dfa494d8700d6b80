/*
 * Repeatedly sets a child OutlineControl by the player's distance. Under 4 units the outline is
 * on; from 4 up to 6 the outline shader is loaded but the outline fades off; at 6 or more the
 * plain shaders are used. Nearby it checks every 0.6 s, and farther out every distance × 0.1 s.
 */
using UnityEngine;
using System.Collections;

public class OutlineTrigger : MonoBehaviour {

	void Start () {
		StartCoroutine(RepeatDo());
	}
	
	IEnumerator RepeatDo(){
		OutlineControl myOutlineControl = GetComponentInChildren<OutlineControl>();
		shooterRoot shrt = theOne.oneThis.oneShooterRoot;
		
		// Starts with the outline shader loaded but at zero thickness, applied at once.
		myOutlineControl.SetOutlineShader(true);
		myOutlineControl.SetOutlineOff(true);
		
		while(myOutlineControl != null)
		{
			float distanceToPlayer = theOne.oneThis.oneShooterRoot.DistanceToPlayer(transform.position);
			
			float delay = 0.6f;

			if (distanceToPlayer < 6)
			{
				myOutlineControl.SetOutlineShader(true);
				if (distanceToPlayer < 4) myOutlineControl.SetOutlineOn();
				else myOutlineControl.SetOutlineOff(false);
			}
			else
			{
				myOutlineControl.SetOutlineShader(false);
				
				// For example, a player 20 units away is checked again after 2 seconds.
				delay = distanceToPlayer*0.1f;
			}
			yield return new WaitForSeconds(delay);
		}
	}
}
