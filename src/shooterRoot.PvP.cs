using UnityEngine;
using System.Collections;

public partial class shooterRoot
{
	// The kill feed: one line per kill (the names carry their NGUI colours), with the killer's kills so far.
	public void PvPMessage(string killerName, string victimName, int kills)
	{
		StartPopUpMessage(killerName + " killed " + victimName + " (" + kills + ")", 1f, 1);
	}

	public void StartPvPEnd(bool win)
	{
		StartCoroutine(PvPEnd(win));
	}

	// The match is over: the player stops and the bots leave it be, the result shows (player 0 of pvpNames/pvpLevels,
	// its kills and the lives left), then a win goes to the clear menu and a loss to the game over.
	private IEnumerator PvPEnd(bool win)
	{
		// Input, damage and movement stop first, so nothing done or taken during the three-second
		// wait can change the result shown.
		isInputable = false;
		isImmortal = true;
		moveSpeed = 0;

		StartBGMFadeOut(3f);

		string result = "LOSE";
		if (win)
			result = "WIN";
		StartPopUpMessage(result + "  " + pvpNames[0] + ":" + pvpLevels[0] + "  kills " + PvPScore.oneThis.kills[0] + "  lives " + myLifeCount, 2f, 2);

		yield return new WaitForSeconds(3f);

		if (win)
		{
			// ClearMenuWait must end before StartOffScreenOn, which loads the level chosen in that
			// menu.
			yield return StartCoroutine(ClearMenuWait(false));
			StartOffScreenOn(1f);
		}
		else
		{
			StartCoroutine("Despair");
		}
	}
}
