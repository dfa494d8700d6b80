/*
 * A switch that fires through a trigger, while the player is not autoplaying, or through Activate
 * called from another switch. It lights up, enables an object, triggers an ExternalAutoPlay, moves
 * a door after DoorDelay, sets the mob spawn queue and may chain to other switches. Key-locked
 * switches spend one key on use. isActivated and the removed collider make each switch fire once.
 * ChainRun plays a sound, then unlocks every linked switch at once or activates them one per
 * second.
 */
using UnityEngine; 
using System.Collections;
using System.Collections.Generic;

public class Object_Switch : MonoBehaviour
{
	protected shooterRoot shrt;
	public ExternalAutoPlay EAP;
	public GameObject Light;
	public GameObject EyeCatch;
	public Light DoorLight;
	public GameObject movingDoor;
	public GameObject EnableObject;
	public Vector3 moveDirection;
	public AudioClip ActiveSound;

	public int mobSpawnQueue;
	public float DoorDelay;
	public bool needKey, isOpen;
	public enum ENUM_Chain {None, Unlock, Activate};
	public ENUM_Chain ChainReaction;
	public Object_Switch[] ChangeKeys;
	bool isActivated;

	protected void Start()
	{
		shrt = theOne.oneThis.oneShooterRoot;
		if (needKey == false && DoorLight != null)
			DoorLight.color = Color.green;
		isActivated = false;
		// Doors marked open start shifted back by moveDirection.
		if (isOpen == true)
			movingDoor.transform.localPosition -= moveDirection;
	}
	
	protected void OnTriggerStay()
	{
		if (shrt.isAutoPlaying == false)
		{
			Do();
		}
	}
	
	public void Do()
	{
		if (isActivated)
			return;

		if (needKey == true)
		{
			// Without a key it returns before setting isActivated, so the switch still works once
			// the player has a key.
			if (shrt.haveKeysCount >= 1)
			{
				shrt.haveKeysCount--;
				shrt.UpdateKeyUI();
				shrt.OpenDoorCount++;
			}
			else	return;
		}
		isActivated = true;

		if (DoorLight != null)
		{
			// Green if the door started closed, red if it started open.
			if (isOpen == false)
				DoorLight.color = Color.green;
			else
				DoorLight.color = Color.red;
		}

		if (EnableObject != null)
			EnableObject.SetActive(true);

		if (EAP != null)
			EAP.OnTriggerStay();

		if (Light != null)
			Light.particleSystem.Play(); // 불빛 
		if (EyeCatch != null)
			EyeCatch.particleSystem.Stop(); // 아이캐치 정지함

		if (movingDoor != null)
		{
			// Moves the door by moveDirection after DoorDelay, using the shooter root's coroutine.
			StartCoroutine(shrt.MoveWallObjectDelay(movingDoor, moveDirection.x, moveDirection.y, moveDirection.z, DoorDelay));
		}
		
		if (mobSpawnQueue != 0) // 특정 몹 등장
		{
			shrt.MobSpawnQueue = mobSpawnQueue;
		}
		if (ChainReaction != ENUM_Chain.None)
		{
			StartCoroutine(ChainRun());
		}

		isActivated = true;
		Destroy (collider); // 중복 활용 방지
		
	}
	public void UnlockDoor()
	{
		needKey = false;
		if (DoorLight != null)
		{
			if (isOpen == false)
				DoorLight.color = Color.green;
			else
				DoorLight.color = Color.red;
		}
	}

	public void Activate()
	{
		if (isActivated)
			return;
		// Skips the key check entirely and clears needKey; the collider check below allows for a
		// switch whose collider is already gone.
		isActivated = true;

		needKey = false;
		if (DoorLight != null)
		{
			if (isOpen == false)
				DoorLight.color = Color.green;
			else
				DoorLight.color = Color.red;
		}
		
		if (EnableObject != null)
			EnableObject.SetActive(true);
		
		if (EAP != null)
			EAP.OnTriggerStay();
		
		if (Light != null)
			Light.particleSystem.Play(); // 불빛 
		if (EyeCatch != null)
			EyeCatch.particleSystem.Stop(); // 아이캐치 정지함
		
		if (movingDoor != null)
		{
			StartCoroutine(shrt.MoveWallObjectDelay(movingDoor, moveDirection.x, moveDirection.y, moveDirection.z, DoorDelay));
		}
		
		if (mobSpawnQueue != 0) // 특정 몹 등장
		{
			shrt.MobSpawnQueue = mobSpawnQueue;
		}
		if (ChainReaction != ENUM_Chain.None)
		{
			StartCoroutine(ChainRun());
		}
		
		isActivated = true;
		if (collider != null)
			Destroy (collider); // 중복 활용 방지
		
	}
	
	IEnumerator ChainRun()
	{
		if (ActiveSound != null)
		{
			shrt.myAudio_effect.PlayOneShot(ActiveSound);
		}

		if (ChangeKeys.Length > 0)
		{
			int i = 0;
			while(i < ChangeKeys.Length)
			{
				if (ChainReaction == ENUM_Chain.Unlock)
				{
					ChangeKeys[i].UnlockDoor();
				}
				else if (ChainReaction == ENUM_Chain.Activate)
				{
					ChangeKeys[i].Activate();
					// Activate links run one per second; Unlock links all run in the same frame.
					// Activated links start their own chains as well.
					yield return new WaitForSeconds(1.0f);
				}

				i++;
			}
		}
		yield return null;
	}
}
