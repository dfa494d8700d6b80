using UnityEngine;
using System.Collections;

// A text display of the HUD (HP, bullets, level, quest...): SetText shows a string on the label of its object.
// alignment: 0 left, 1 centre, 2 right (kept for the label's layout).
public class StringLabel : MonoBehaviour {

	internal string text = "";
	internal int alignment;

	UILabel myUILabel;

	public void SetText (string text, int alignment) {
		this.text = text ?? "";
		this.alignment = alignment;

		if(myUILabel == null){
			myUILabel = GetComponent<UILabel>();
			if(myUILabel == null) myUILabel = GetComponentInChildren<UILabel>();
		}
		if(myUILabel != null){
			myUILabel.text = this.text;
		}
	}
}
