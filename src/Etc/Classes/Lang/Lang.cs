using UnityEngine;
using System.Collections.Generic;

namespace Etc.Classes.Lang
{
	/// <summary>
	/// One table of texts: the text asset folder/file in Resources, a "key=value" line each
	/// ("\n" stands for a line break). A key the table lacks reads as the key itself.
	/// </summary>
	public class Lang
	{
		private readonly Dictionary<string, string> texts = new Dictionary<string, string>();

		public Lang(string folder, string file)
		{
			TextAsset asset = Resources.Load<TextAsset>(folder + "/" + file);
			if (asset == null)
			{
				Debug.LogWarning("Lang: no table " + folder + "/" + file);
				return;
			}
			foreach (string line in asset.text.Split('\n'))
			{
				int eq = line.IndexOf('=');
				if (eq > 0 && !line.StartsWith("#"))
					texts[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).TrimEnd('\r').Replace("\\n", "\n");
			}
		}

		public string getString(string key)
		{
			string value;
			return texts.TryGetValue(key, out value) ? value : key;
		}
	}
}
