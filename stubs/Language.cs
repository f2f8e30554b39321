// Stand-in for the Localization plug-in's Language: the languages are the translation files,
// Languages/<name>.txt of key=text lines, that ship in the game's build output.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

public static class Language
{
	static string folder = Path.Combine (AppContext.BaseDirectory, "Languages");
	static string current;
	public static List<string> GetLanguages ()
	{
		return Directory.GetFiles (folder, "*.txt").Select (Path.GetFileNameWithoutExtension).OrderBy (n => n, StringComparer.Ordinal).ToList ();
	}
	public static void SwitchLanguage (string name)
	{
		current = name;
	}
	/// <summary>
	/// The key's text in the current language; the first language until one is switched to.
	/// </summary>
	public static string Get (string key)
	{
		return File.ReadAllLines (Path.Combine (folder, (current ?? GetLanguages ()[0]) + ".txt"))
			.Select (l => l.Split ('=', 2)).First (p => p[0] == key)[1];
	}
}
