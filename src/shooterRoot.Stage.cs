using UnityEngine;
using System.Collections;

public partial class shooterRoot {

	// counts the auto plays started, so that only the latest one gives the control back when it ends
	private int autoPlayNumber = 0;

	// about auto play 
	public void StartAutoPlay(string mode)
	{
		autoPlayNumber++;
		// For "external" the name of the external sequence is recorded, not the mode.
		autoPlayCodeB = mode == "external" ? externalAutoPlayName : mode;

		StartCoroutine(AutoPlay(mode, autoPlayNumber));
	}

	IEnumerator AutoPlay(string mode, int number)
	{
		isAutoPlaying = true;
		isAutoPlaySkipping = false;
		isKeepOutControl = false;
		isInputable = false;
		mustStopMobs = true;
		moveSpeed = 0f;
		OutControl(true);

		if(mode == "external"){
			yield return externalAutoPlay.StartCoroutine(externalAutoPlayName);
		}
		else if(mode == "ChatOnly"){
			ChatOnlyEvent chatEvent = thisChatOnlyEvent;
			string[] lines = chatEvent.myStringStore.strings();

			// each range (x, y) of the event plays its lines x to y
			for(int r = 0; r < chatEvent.array.Length; r++){
				for(int i = (int)chatEvent.array[r].x; i <= (int)chatEvent.array[r].y; i++){
					yield return StartCoroutine(Chat(lines[i], 0f));
				}
			}
		}

		// A newer auto play has started; the flags are left for it to reset.
		if(number != autoPlayNumber) yield break;

		// isKeepOutControl, if set during the auto play, keeps the control out after it ends.
		if(!isKeepOutControl){
			OutControl(false);
			isInputable = true;
		}
		mustStopMobs = false;
		isAutoPlaying = false;
		autoPlayCodeB = string.Empty;
	}

	public void WaitAndAutoPlay(ExternalAutoPlay next, float delay)
	{
		// Only one delayed auto play is pending at a time; a new one cancels the old.
		StopDelayAutoPlay();

		autoPlayCodeD = next;
		next.Invoke("StartAutoPlayInvoke", delay);
	}

	public void StopDelayAutoPlay()
	{
		if(autoPlayCodeD != null){
			autoPlayCodeD.CancelInvoke("StartAutoPlayInvoke");
		}
		autoPlayCodeD = null;
	}

	// about repeat checks: each waits for its goal, and for no other auto play running, then plays the next event 
	public IEnumerator RepeatCheckKills(int killsToClear, ExternalAutoPlay next)
	{
		// Checked every 0.5 s. The check also waits while dead or during an auto play, so the next
		// event never starts inside another.
		while(kills < killsToClear || isAutoPlaying || isDead){
			yield return new WaitForSeconds(0.5f);
		}
		next.Do();
	}

	public IEnumerator RepeatCheckKeys(int keys, ExternalAutoPlay next)
	{
		while(haveKeysCount < keys || isAutoPlaying || isDead){
			yield return new WaitForSeconds(0.5f);
		}
		next.Do();
	}

	// a switch of "Switchs" is on once it has been used: Object_Switch destroys its collider then (SwitchManager skips those) 
	public IEnumerator RepeatCheckSwitch(int switches, ExternalAutoPlay next)
	{
		// Collected once, inactive ones included; a destroyed collider compares equal to null.
		// Switches added later are not counted.
		Collider[] switchColliders = GameObject.Find("Switchs").GetComponentsInChildren<Collider>(true);

		while(true){
			int switchesOn = 0;
			for(int i = 0; i < switchColliders.Length; i++){
				if(switchColliders[i] == null) switchesOn++;
			}

			if(switchesOn >= switches && !isAutoPlaying && !isDead) break;

			yield return new WaitForSeconds(0.5f);
		}
		next.Do();
	}

	public IEnumerator RepeatCheckGates(float interval, ExternalAutoPlay next)
	{
		// FindObjectsOfType finds only active gates, so a deactivated gate counts as gone.
		while(FindObjectsOfType<MobSpawnGate>().Length > 0 || isAutoPlaying || isDead){
			yield return new WaitForSeconds(interval);
		}
		next.Do();
	}

	// while gates are open, each gate that is ready spawns one more mob, unless the stage is full 
	public IEnumerator RepeatCheckGatesSpawnAbyss(float interval)
	{
		while(true){
			MobSpawnGate[] gates = FindObjectsOfType<MobSpawnGate>();
			if(gates.Length == 0) break;

			for(int i = 0; i < gates.Length; i++){
				// No gate spawns while 12 or more mobs live, nor the gate being closed.
				if(gates[i] == closingSpawnGate || one.oneMobsManager.CountLiveMobs() >= 12) continue;

				if(gates[i].IsSpawnable()){
					gates[i].SendMessage("JustSpawn", SendMessageOptions.DontRequireReceiver);
				}
			}

			yield return new WaitForSeconds(interval);
		}
	}

	// about spawn gate 
	public void StartCloseSpawnGate(MobSpawnGate gate)
	{
		// Only one gate closes at a time; a call while another is closing does nothing.
		if(closingSpawnGate != null) return;

		closingSpawnGate = gate;
		playingActionName = "CloseSpawnGate";

		// Started by name so StopCloseSpawnGate can stop it.
		StartCoroutine("CloseSpawnGate");
	}

	IEnumerator CloseSpawnGate()
	{
		yield return new WaitForSeconds(1);

		effect_closingSpawnGate = (GameObject)Instantiate(one.effects[7], closingSpawnGate.transform.position, Quaternion.identity);
		effect_closingSpawnGate.transform.parent = closingSpawnGate.transform;
		effect_closingSpawnGate.SetActive(true);

		// the gate grows back by itself (MobSpawnGate.Update): it closes only while the player keeps shrinking it 
		while(closingSpawnGate.transform.localScale.x > 0.2f){
			closingSpawnGate.transform.localScale -= Vector3.one * 0.24f * Time.deltaTime;
			yield return null;
		}

		playingActionName = string.Empty;
		myAudio_effect.PlayOneShot(audioClips[22], 0.4f);

		Transform effect_holyFire = effect_closingSpawnGate.transform.Find("HolyFireStrike");
		if(effect_holyFire != null){
			// Unparented so the strike outlives the gate destroyed below, which takes the rest of
			// the effect with it.
			effect_holyFire.parent = null;
			effect_holyFire.gameObject.SetActive(true);
		}

		closingSpawnGate.transform.parent = null;
		if(MobSpawnGateManager.oneThis != null){
			MobSpawnGateManager.oneThis.ResetMyMobSpawnGates();
		}
		Destroy(closingSpawnGate.gameObject);

		// Cleared so the next gate can be closed.
		closingSpawnGate = null;
		effect_closingSpawnGate = null;
	}

	public void StartCloseSpawnGateJH(MobSpawnGate gate)
	{
		JHGateRemove gateRemove = gate.GetComponent<JHGateRemove>();

		// A gate whose JHGateRemove is not active is not closed.
		if(!gateRemove.m_bActive) return;

		// JHGateRemove shrinks and removes the gate itself; the gate spawns no more meanwhile (MobSpawnGateManager.NextGate) 
		closingSpawnGate = gate;
		gateRemove.Remove();
	}

	public void StopCloseSpawnGate()
	{
		StopCoroutine("CloseSpawnGate");

		if(effect_closingSpawnGate != null){
			Destroy(effect_closingSpawnGate);
		}

		effect_closingSpawnGate = null;
		closingSpawnGate = null;
		playingActionName = string.Empty;
	}

	// about moving walls 
	public IEnumerator MoveWall(string objectName, float x, float y, float z)
	{
		// The wall must be an active object of that name.
		yield return StartCoroutine(SlideWall(GameObject.Find(objectName).transform, new Vector3(x, y, z), 1f));
	}

	public IEnumerator MoveWallObjectDelay(GameObject wall, float x, float y, float z, float delay)
	{
		yield return new WaitForSeconds(delay);
		yield return StartCoroutine(SlideWall(wall.transform, new Vector3(x, y, z), 1f));
	}

	IEnumerator SlideWall(Transform wall, Vector3 offset, float duration)
	{
		Vector3 startPosition = wall.localPosition;

		for(float f = 0; f < duration; f += Time.deltaTime){
			// Linear in local space, relative to where the wall stood; the last line lands it
			// exactly on the offset.
			wall.localPosition = startPosition + offset * (f / duration);
			yield return null;
		}
		wall.localPosition = startPosition + offset;
	}

	// about stage 
	public void SpawnItemCaseFromBoss(Vector3 position)
	{
		GameObject itemCase = one.gos[(int)theOne.GOCode.itemCaseD];

		GameObject clonedItemCase = Instantiate(itemCase, position, itemCase.transform.rotation) as GameObject;
		// The clone is set to scale 1 whatever the prefab's scale.
		clonedItemCase.transform.localScale = new Vector3(1, 1, 1);
		clonedItemCase.SetActive(true);
	}

	public void SetStageLevel(int level)
	{
		NowStageLevel = level;
		RandomStage.stageLevel = level;
	}
}
