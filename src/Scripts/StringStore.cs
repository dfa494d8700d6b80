using UnityEngine;
using System.Collections;
using System.IO;

// The chat lines of one talk (a ChatOnlyEvent, the player's chat data), read by index: strings()[i].
// The lines ship beside the game as StringStore/<name of this object>.txt, one line per index.
public class StringStore : MonoBehaviour {

	string[] lines;

	public string[] strings () {
		if(lines == null){
			lines = Load(name);
		}
		return lines;
	}

	static string[] Load (string storeName) {
		string path = Path.Combine(System.AppContext.BaseDirectory, "StringStore", storeName + ".txt");
		if(!File.Exists(path)){
			Debug.LogError("StringStore: no lines for '" + storeName + "' (" + path + ")");
			return new string[0];
		}
		string[] fileLines = File.ReadAllLines(path, System.Text.Encoding.UTF8);
		for(int i = 0; i < fileLines.Length; i++){
			fileLines[i] = fileLines[i].Replace("\\n", "\n");
		}
		return fileLines;
	}
}
