/*
 * Marks a spawn point that allows at most one spawn every five seconds, grows its scale toward one
 * each frame, and passes picks on to the shooter root's gate-closing calls. If it is not closable
 * when enabled, its Pickable child stays hidden until a coroutine sees isClosable turn true.
 */
using UnityEngine;
using System.Collections;

public class MobSpawnGate : MonoBehaviour 
{
	public theOne.GOCode itemCode;	
	public bool isClosable = true;

//---------------------------------------------------------------
	GameObject myPickable;
	float timeTo_spawn;

	
	void OnEnable() 
	{
		if (transform.FindChild("Pickable") != null) {
			myPickable = transform.FindChild("Pickable").gameObject;
		}

		if (!isClosable) {
			if (myPickable != null) {
				myPickable.SetActive(false);
			}
			StartCoroutine(WaitForClosable());
		}
	}
	
	void Update()
	{
		// Scale grows by 0.1 per second, so from 0.5 it reaches full size in about five seconds
		// and is then held at exactly one.
		if (transform.localScale.x < 1) {
			transform.localScale += (Vector3.one * .1f ) * Time.deltaTime;
		} else {
			transform.localScale = Vector3.one;
		}
	}

	public bool IsSpawnable() 
	{
		if(Time.time > timeTo_spawn) {
			timeTo_spawn = Time.time + 5f;
			transform.FindChild("effect_blackMagicA").particleSystem.Play();
			return true;
		}
		return false;
	}

	public void Pick()
	{
		if (isClosable) {
			theOne.oneThis.oneShooterRoot.StartCloseSpawnGate(this);
		}
	}

	public void PickedJH()
	{
		theOne.oneThis.oneShooterRoot.StartCloseSpawnGateJH(this);
	}

	IEnumerator WaitForClosable()
	{
		
		Debug.Log("Wait For Closable");
		while (!isClosable) {
			yield return new WaitForSeconds(1f);
		}
		Debug.Log("Closable");
		if (myPickable != null) {
			myPickable.SetActive(true);
		}
	}

}
