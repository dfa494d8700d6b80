using UnityEngine;
using System.Collections;

// The PvP score board. Slot 0 is the player, 1 the friend bot (PvPBotFriend), 2 and 3 the enemy bots (PvPBotA, PvPBotB):
// kills[i] counts the kills of each, scores[i] the lives left (3 each at the start). SetLabel shows them on labels[i].
public class PvPScore : MonoBehaviour {

	public static PvPScore oneThis;

	public UILabel[] labels;

	internal int[] kills = new int[4];
	internal int[] scores = new int[] { 3, 3, 3, 3 };

	void Awake () {
		oneThis = this;
	}

	void Start () {
		SetLabel();
	}

	public void SetLabel () {
		for (int i = 0; i < labels.Length && i < kills.Length; i++) {
			labels[i].text = kills[i].ToString() + " / " + scores[i].ToString();
		}
	}

	void OnDestroy () {
		if (oneThis == this) oneThis = null;
	}
}
