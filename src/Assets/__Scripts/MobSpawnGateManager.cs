/*
 * Keeps a static handle to the live manager and to the gates found among its children, and chooses
 * gates for spawners. NextGate walks the gates in turn under a shared cooldown, while
 * AnyVacantGate tries random gates first and then each gate in order. Start checks every frame
 * until more than one gate is found, and OnDestroy clears the static handle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MobSpawnGateManager : MonoBehaviour 
{
	public static MobSpawnGateManager oneThis;

	public static int gatesCount = 4;
	public int gateDelayMax = 20;
	public MobSpawnGate[] myMobSpawnGates;
	public int RespawnTime = 60;

	int currentGateNumber = -1;
	float timeTo_spawn;

	IEnumerator Start()
	{
		oneThis = this;

		while (true) {
			yield return null;
			ResetMyMobSpawnGates();
			if (myMobSpawnGates.Length > 1) break;
		}

	}

	public int ResetMyMobSpawnGates()
	{
		myMobSpawnGates = GetComponentsInChildren<MobSpawnGate>();
		currentGateNumber = -1;
		return myMobSpawnGates.Length;
	}

	public MobSpawnGate AnyVacantGate()
	{
		// IsSpawnable starts a gate's cooldown whenever it returns true, so only the gate that is
		// returned gets used up.
		for (int i = 0; i < myMobSpawnGates.Length * 2; ++i) {
			int index = Random.Range(0, myMobSpawnGates.Length);
			if (myMobSpawnGates[index].IsSpawnable()) {
				return myMobSpawnGates[index];
			}
		}
		for (int i = 0; i < myMobSpawnGates.Length; ++i) {
			if (myMobSpawnGates[i].IsSpawnable()) {
				return myMobSpawnGates[i];
			}
		}
		return null;
	}

	public MobSpawnGate NextGate()
	{
		Debug.Log("NextGate");
		if(myMobSpawnGates.Length == 0) {
			return null;
		}
		if (Time.time < timeTo_spawn) {
			return null;
		}
		// The cooldown drops by one second per gate: with gateDelayMax 20 and four gates, the next
		// call must wait 16 seconds.
		timeTo_spawn = Time.time + ( gateDelayMax - myMobSpawnGates.Length * 1f );
		MobSpawnGate currentGate = null;
		// Goes at most one full lap from the last index, wrapping to 0, and skips the gate the
		// shooter root is closing. With a single gate that is closing, it returns null even though
		// the cooldown is already set.
		for (int i = 0; i < myMobSpawnGates.Length; ++i) {
			currentGateNumber++;
			if (currentGateNumber == myMobSpawnGates.Length) {
				currentGateNumber = 0;
			}
			if (myMobSpawnGates[currentGateNumber] != theOne.oneThis.oneShooterRoot.closingSpawnGate) {
				currentGate = myMobSpawnGates[currentGateNumber];
				currentGate.transform.FindChild("effect_blackMagicA").particleSystem.Play();
				currentGate.transform.FindChild("effect_blackMagicA").audio.Play(); 
				break;
			}
		}
		return currentGate;
	}
	

	void OnDestroy()
	{
		MobSpawnGateManager.oneThis = null;
	}

	public void DestroyAllGates()
	{
		for (int i = 0; i < myMobSpawnGates.Length; ++i) {
			Destroy(myMobSpawnGates[i].gameObject);
		}
	}
}
