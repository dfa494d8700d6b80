using UnityEngine;
using System.Collections;

// The chat typewriter: shows a line on the label of its object letter by letter (charsPerSecond), as NGUI's TypewriterEffect
// does, but kept for the next line: StartTyping(text) begins a line, Finish() shows the rest at once, isTyping tells if it runs.
// NGUI colour codes ([rrggbb], [-]) are shown whole.
public class TypewriterEffectB : MonoBehaviour {

	public int charsPerSecond = 40;

	string fullText = "";
	int shownCount;
	float nextCharTime;
	UILabel myLabel;

	public bool isTyping { get { return shownCount < fullText.Length; } }

	UILabel MyLabel () {
		if(myLabel == null) myLabel = GetComponent<UILabel>();
		return myLabel;
	}

	public void StartTyping (string text) {
		fullText = text ?? "";
		shownCount = 0;
		// Timing starts now, and the Update call below shows the first letter at once.
		nextCharTime = Time.time;
		if(MyLabel() != null) myLabel.text = string.Empty;
		Update();
	}

	public void Finish () {
		shownCount = fullText.Length;
		if(MyLabel() != null) myLabel.text = fullText;
	}

	void Update () {
		if(!isTyping) return;

		// A charsPerSecond below 1 counts as 1, which keeps the delay finite.
		float delay = 1f / Mathf.Max(1, charsPerSecond);
		bool changed = false;
		// This catches up on every letter due since the last frame, so a slow frame shows several
		// at once.
		while(isTyping && Time.time >= nextCharTime){
			// Codes are skipped before and after each letter, so the shown text never ends inside
			// one. Example: "[ff0000]a[-]" shows whole at the first step.
			shownCount = SkipCode(shownCount) + 1;
			if(shownCount > fullText.Length) shownCount = fullText.Length;
			shownCount = SkipCode(shownCount);
			nextCharTime += delay;
			changed = true;
		}
		if(changed && MyLabel() != null){
			myLabel.text = fullText.Substring(0, shownCount);
		}
	}

	// The index after a colour code starting at index, or index itself.
	int SkipCode (int index) {
		while(index < fullText.Length && fullText[index] == '['){
			int end = fullText.IndexOf(']', index);
			if(end < 0) break;
			string code = fullText.Substring(index + 1, end - index - 1);
			// A bracket holding neither "-" nor six hex digits is shown as plain letters.
			if(code != "-" && (code.Length != 6 || !IsHex(code))) break;
			index = end + 1;
		}
		return index;
	}

	static bool IsHex (string s) {
		for(int i = 0; i < s.Length; i++){
			if(System.Uri.IsHexDigit(s[i]) == false) return false;
		}
		return true;
	}
}
