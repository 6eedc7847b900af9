// Helpers: each test loads one of the example's scenes, with empty preferences, and plays typed input through the example host.
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Game
{
	protected static Controller Player => Camera.main.GetComponent<Controller>();

	/// <summary>Starts the scene with no saved preferences; Reload keeps them.</summary>
	protected static void Load(string scene)
	{
		PlayerPrefs.Open(null);
		Reload(scene);
	}

	protected static void Reload(string scene)
	{
		Input.held.Clear();
		Input.mouseHeld = false;
		Input.touches.Clear();
		Screen.SetResolution(800, 600, false);
		Program.Start(scene);
		Engine.Step();
	}

	protected static string Play(params string[] lines) => lines.Select(Program.Play).ToArray().Last();

	/// <summary>Steps of the example's README: a 0.45 s stride, then 0.2 s to land.</summary>
	protected static void Walk(int steps)
	{
		for (int i = 0; i < steps; i++) Play(i % 2 == 0 ? "A 0.45" : "D 0.45", "wait 0.2");
	}

	protected static GameObject Find(string name) => GameObject.Find(name);
	protected static string Text(string name) => Find(name).GetComponent<TextMesh>().text;
	protected static Vector3 At(string name) => Find(name).transform.position;
	protected static int Pref(string key) => PlayerPrefs.GetInt(key);
	protected static T Field<T>(Object target, string name) => (T)target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(target);
}
