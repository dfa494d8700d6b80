using UnityEngine;
using System.Collections;

// The PvP match's list of bots (allPvPBots), which the bots and the player read to find friends and foes.
// A bot that goes away asks for the list again (Reset_allPvPBots).
public class PvPBotsManager : MonoBehaviour {

	public static PvPBotsManager oneThis;

	internal PvPBot[] allPvPBots = new PvPBot[0];

	void Awake () {
		oneThis = this;
	}

	void Start () {
		allPvPBots = FindObjectsOfType<PvPBot>();
	}

	public void Reset_allPvPBots () {
		allPvPBots = FindObjectsOfType<PvPBot>();
		// a bot that is being destroyed (it calls this from OnDestroy) still counts: count again once it is gone
		if (gameObject.activeInHierarchy) StartCoroutine(ResetNextFrame());
	}

	IEnumerator ResetNextFrame () {
		yield return null;
		allPvPBots = FindObjectsOfType<PvPBot>();
	}

	void OnDestroy () {
		if (oneThis == this) oneThis = null;
	}
}
