using UnityEngine;
using System.Collections;

// A text display of the HUD (HP, bullets, level, quest...): SetText shows a string on the label of its object,
// padded on the left to minLength characters (0: as it is), so that counters keep their width.
public class StringLabel : MonoBehaviour {

	internal string text = "";

	UILabel myUILabel;

	public void SetText (string text, int minLength) {
		// A null text shows as empty and a negative minLength counts as 0. Example: "7" with 3
		// gives "  7".
		this.text = (text ?? "").PadLeft(Mathf.Max(0, minLength));

		// The label is looked up once, first on this object and then in its children.
		if(myUILabel == null){
			myUILabel = GetComponent<UILabel>();
			if(myUILabel == null) myUILabel = GetComponentInChildren<UILabel>();
		}
		if(myUILabel != null){
			myUILabel.text = this.text;
		}
	}
}
