/*
 * A one-shot trigger. While no autoplay is running, something staying in this collider hands this
 * component to the shooter root and starts the "ChatOnly" autoplay.
 */
using UnityEngine;

public class ChatOnlyEvent : MonoBehaviour {
	
	public Vector2[] array;
	internal StringStore myStringStore;
	
	void OnTriggerStay()
	{
		if (theOne.oneThis.oneShooterRoot.isAutoPlaying) return;
		
		// The StringStore is fetched before handing this component over.
		myStringStore = GetComponent<StringStore>();

		theOne.oneThis.oneShooterRoot.thisChatOnlyEvent = this;
		theOne.oneThis.oneShooterRoot.StartAutoPlay("ChatOnly");
		
		// Removing the collider stops later stays from firing the event again.
		Destroy(collider);
	}
}
