using UnityEngine;
using System.Collections.Generic;




/// <summary>
/// Strings of the TextAsset "Localization" in Resources, one `key=value` per line, loaded once.
/// </summary>
public static class Localization
{
	private static Dictionary<string, string> _strings = null;
	
	
	public static void Initialize()
	{
		if (_strings != null)
			return;
		
		_strings = new Dictionary<string, string>();
		TextAsset asset = Resources.Load<TextAsset>("Localization");
		if (asset == null)
			return;
		
		foreach (string line in asset.text.Split('\n')) {
			int split = line.IndexOf('=');
			if (split > 0) {
				_strings[line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim();
			}
		}
	}
	
	
	public static string GetString(string key)
	{
		// A missing key returns the key itself, so an untranslated string still shows something.
		Initialize();
		string value;
		if (_strings.TryGetValue(key, out value)) {
			return value;
		}
		return key;
	}
}
