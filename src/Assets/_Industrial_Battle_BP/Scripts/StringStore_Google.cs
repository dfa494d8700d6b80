using UnityEngine;
using System.Collections;
using System.IO;

// One table of the game's texts (exported from a sheet), on the object TextDatas/<name>: strings() gives its lines in
// the player's language, read by index. The table ships beside the game as TextDatas/<name>.txt, one line per entry;
// an entry may hold its languages as tab-separated columns in shooterRoot.LanguageCode order (Korean, English,
// Japanese, Russian), and a language with no column of its own reads the first. "\n" in a line is a line break.
public class StringStore_Google : MonoBehaviour {

	string[] lines;
	int linesLanguage = -1;

	public string[] strings () {
		int language = theOne.oneThis.oneShooterRoot.LanguageCode;
		if (lines == null || language != linesLanguage) {
			lines = Load(name, language);
			linesLanguage = language;
		}
		return lines;
	}

	static string[] Load (string tableName, int language) {
		string path = Path.Combine(System.AppContext.BaseDirectory, "TextDatas", tableName + ".txt");
		if (!File.Exists(path)) {
			Debug.LogError("StringStore_Google: no text table '" + tableName + "' (" + path + ")");
			return new string[0];
		}

		string[] fileLines = File.ReadAllLines(path, System.Text.Encoding.UTF8);
		for (int i = 0; i < fileLines.Length; i++) {
			string[] columns = fileLines[i].Split('\t');
			string text = language >= 0 && language < columns.Length ? columns[language] : columns[0];
			fileLines[i] = text.Replace("\\n", "\n");
		}
		return fileLines;
	}
}
