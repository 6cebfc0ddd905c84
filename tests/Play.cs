// Test helper: loads the host's scene afresh (statics reset, Random seeded) and plays the host's commands in it.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public abstract class Play : IDisposable {
	protected SceneBuilder scene;
	/// <summary>
	/// Each test instance gets its own prefs file, so tests never share progress.
	/// </summary>
	protected string prefsFile = Path.Combine(Path.GetTempPath(), "jumpsquad-test-" + System.Guid.NewGuid() + ".prefs");

	// A new scene (with the live event's area, if one is on); progress kept in this test's prefs file survives a reload.
	protected SceneBuilder Load(int seed = 1, int eventArea = -1) {
		scene = SceneBuilder.Load(seed, prefsFile, eventArea);
		// One frame runs, so the scene's start-up code has run before the first command.
		Engine.Step(Engine.FrameTime);
		return scene;
	}

	// Host commands ("call GameStateManager StartGame", "press", "wait 1", "show", ...); returns what they print.
	protected string Do(params string[] commands) { return string.Concat(commands.Select(Program.Command)); }

	protected T Get<T>() where T : Component { return scene.Find<T>(); }

	// The T components on t's object and on every object under it, depth first.
	protected static T[] Under<T>(Transform t) { return t.gameObject.GetComponents<T>().Concat(t.Cast<Transform>().SelectMany(c => Under<T>(c))).ToArray(); }

	// J2: the first character picked with the Dog button and the menu shown, in three frames (as the README's seeded runs start).
	protected void FirstChar() { Do("click Dog", "wait 0.04"); }

	// The test's prefs file goes with it.
	public void Dispose() { PlayerPrefs.UseFile(null); File.Delete(prefsFile); }
}
