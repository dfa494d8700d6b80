using UnityEngine;
using System.Collections;
using System.IO;

// The chat lines of one talk (a ChatOnlyEvent, the player's chat data), read by index: strings()[i].
// The lines ship as a text file beside this script: StringStore/<name of this object>.txt, one line per index.
public class StringStore : MonoBehaviour {

	string[] lines;

	public string[] strings () {
		if(lines == null){
			lines = Load(name);
		}
		return lines;
	}

	static string[] Load (string storeName) {
		string path = Path.Combine(DataFolder(), storeName + ".txt");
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

	// The StringStore folder beside this script; if the game was built elsewhere, the one in src/Scripts above the running program.
	static string DataFolder ([System.Runtime.CompilerServices.CallerFilePath] string sourcePath = "") {
		string folder = Path.Combine(Path.GetDirectoryName(sourcePath) ?? "", "StringStore");
		if(Directory.Exists(folder)) return folder;

		for(DirectoryInfo d = new DirectoryInfo(System.AppContext.BaseDirectory); d != null; d = d.Parent){
			string candidate = Path.Combine(d.FullName, "src", "Scripts", "StringStore");
			if(Directory.Exists(candidate)) return candidate;
		}
		return folder;
	}
}
