// Example host: starts a scene and plays the moves typed on standard input, one command a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
	/// <summary>Player progress (PlayerPrefs) is kept in this file, in the working directory.</summary>
	public const string PrefsFile = "progress.prefs";

	public static void Main(string[] args)
	{
		PlayerPrefs.Open(PrefsFile);
		Start(args.Length > 0 ? args[0] : "LevelSelect");
		for (string line; (line = Console.ReadLine()) != null;)
		{
			string output = Play(line);
			if (output != null) Console.WriteLine(output);
		}
	}

	public static void Start(string scene)
	{
		Engine.Builder = Scenes.Build;
		Engine.LoadScene(scene);
	}

	/// <summary>Runs one command for its time in frames, then releases it; returns the line to print, or null for a blank or comment line.</summary>
	public static string Play(string line)
	{
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith("#")) return null;
		var before = new Dictionary<string, string>(PlayerPrefs.All);
		int frames = Math.Max(1, (int)Math.Round(Number(w, w[0] == "mouse" || w[0] == "touch" ? 3 : 1) * 60));
		if (w[0].Length == 1 && char.IsLetter(w[0][0]) && Enum.TryParse(w[0], out KeyCode key))
			Hold(frames, () => Input.held.Add(key), () => Input.held.Remove(key));
		else if (w[0] == "wait")
			Hold(frames, () => { }, () => { });
		else if (w[0] == "mouse" && w.Length > 2)
			Hold(frames, () => { Input.mousePosition = new Vector3(Number(w, 1), Number(w, 2), 0); Input.mouseHeld = true; }, () => Input.mouseHeld = false);
		else if (w[0] == "touch" && w.Length > 2)
		{
			if (Camera.main.GetComponent<TouchControl>()) Camera.main.GetComponent<TouchControl>().enabled = true;
			Hold(frames, () => Input.touches.Add(new Touch { position = new Vector2(Number(w, 1), Number(w, 2)) }), () => Input.touches.Clear());
		}
		else
			return "unknown command: " + line.Trim();
		return Report(before);
	}

	static float Number(string[] w, int index) => index < w.Length ? float.Parse(w[index], CultureInfo.InvariantCulture) : 0;

	static void Hold(int frames, Action press, Action release)
	{
		press();
		Engine.Step(frames);
		release();
		Engine.Step();
	}

	/// <summary>The scene, the text of every visible TextMesh, and the saved preferences that changed.</summary>
	static string Report(Dictionary<string, string> before)
	{
		var texts = UnityEngine.Object.FindObjectsOfType<TextMesh>().Where(t => t.renderer && t.renderer.enabled && t.text != "").Select(t => t.name + "=" + t.text);
		var changed = PlayerPrefs.All.Where(p => !before.TryGetValue(p.Key, out string v) || v != p.Value).Select(p => p.Key + "=" + p.Value)
			.Concat(before.Keys.Where(k => !PlayerPrefs.All.ContainsKey(k)).Select(k => k + " deleted"));
		return "[" + Application.loadedLevelName + "] " + string.Join("  ", texts) + " | " + string.Join("  ", changed);
	}
}
