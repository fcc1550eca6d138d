/*
 * Translates text through a lookup table that is reread from disk only after the language changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class Linguist : MonoBehaviour {
	public string language = "English";
	Dictionary<string, string> table = new Dictionary<string, string>();
	string loaded = "English";

	//lines "english=translation" in StreamingAssets/Languages/<language>.txt; English as it is
	public string translatestring(string text){
		if (loaded != language){
			loaded = language;
			table.Clear();
			string path = Application.dataPath+"/StreamingAssets/Languages/"+language+".txt";
			// A missing file leaves the table empty, so every text comes back unchanged.
			if (File.Exists(path)){
				foreach (string line in File.ReadAllLines(path)){
					int eq = line.IndexOf('=');
					// Splits at the first '='; lines without one, or starting with it, are
					// skipped, and a repeated key keeps its last value.
					if (eq > 0){table[line.Substring(0, eq)] = line.Substring(eq+1);}
				}
			}
		}
		string found;
		return table.TryGetValue(text, out found) ? found : text;
	}
}
