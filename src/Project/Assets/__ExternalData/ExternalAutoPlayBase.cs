using UnityEngine;
using System.Collections;

// Base of the stage scripts (EAP_*): each event object of a stage ("Events/Start", "Events/Clear", a trigger box...)
// carries one, and names in autoPlayName the coroutine of its subclass that plays the event ("Base1_Start", "Factory1Clear").
// The player's auto play runs that coroutine on this object; the level's start event (isStageStart) runs by itself.
public class ExternalAutoPlay : MonoBehaviour
{
	protected shooterRoot shrt;

	public string autoPlayName;
	public bool isStageStart;

	protected void Start()
	{
		shrt = theOne.oneThis.oneShooterRoot;

		// after every Start of the level's first frame, so the player is set up before the event takes him over
		if (isStageStart)
			Invoke("StartAutoPlayInvoke", 0f);
	}

	// the player walked into the event's trigger: play it once, unless another event is playing
	public void OnTriggerStay()
	{
		if (shrt.isAutoPlaying == false)
		{
			Do();
		}
	}

	public void Do()
	{
		// an event plays once: its trigger goes off until a script turns it on again
		if (collider != null)
			collider.enabled = false;

		shrt.externalAutoPlay = this;
		shrt.externalAutoPlayName = autoPlayName;
		shrt.StartAutoPlay("external");
	}

	// target of shooterRoot.WaitAndAutoPlay (Invoke) and of the stage start
	public void StartAutoPlayInvoke()
	{
		Do();
	}
}
