// Stand-in for the PlayerPrefsX script: string arrays kept in one UnityEngine.PlayerPrefs string.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class PlayerPrefsX
{
	/// <summary>Stores each string as its length, ':' and the string, so any text survives.</summary>
	public static bool SetStringArray(string key, string[] stringArray)
	{
		var sb = new StringBuilder();
		foreach (var s in stringArray) sb.Append((s ?? "").Length).Append(':').Append(s);
		PlayerPrefs.SetString(key, sb.ToString());
		return true;
	}

	/// <summary>The array stored under key; empty when there is none.</summary>
	public static string[] GetStringArray(string key)
	{
		var v = PlayerPrefs.GetString(key, "");
		var list = new List<string>();
		for (int i = 0; i < v.Length;)
		{
			int colon = v.IndexOf(':', i);
			if (colon < 0 || !int.TryParse(v.Substring(i, colon - i), out int n) || colon + 1 + n > v.Length) break;
			list.Add(v.Substring(colon + 1, n));
			i = colon + 1 + n;
		}
		return list.ToArray();
	}
}
