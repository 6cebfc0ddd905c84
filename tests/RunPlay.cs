// Run helpers shared by the run tests: start a run, find a step's sub-island, and jump the doge onto it.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public abstract class RunPlay : Play {
	protected int landedStep = -1;	// the step of the last landing (JumpMotor.OnSubIslandLand)
	protected bool canJump;	// the next jump is allowed (JumpInputs.OnReallowedJump, or Lakitu.OnLakituDone after a lost doge)
	protected int eventArea = -1;	// the live event's area for the scenes StartRun loads

	// A first character picked (and cats for a party of up to 3), the given PlayerPrefs keys set (e.g. power-ups as bought:
	// "PowerUp_Shield"), a run started and jumps allowed (charging opens 1.2 s after StartGame).
	protected void StartRun(int seed = 1, int members = 1, params string[] keys) {
		Load(seed, eventArea);
		FirstChar();
		for (int i = 1; i < members; i++) Do("call DogeDataManager UnlockCatDoge");
		// Only the key's presence counts; the tests check these keys with HasKey.
		foreach (string key in keys) PlayerPrefs.SetInt(key, 0);
		Do("call GameStateManager StartGame", "wait 1.5");
		JumpMotor.OnSubIslandLand += (step, island, sub) => landedStep = step;
		JumpInputs.OnReallowedJump += () => canJump = true;
		Lakitu.OnLakituDone += () => canJump = true;
	}

	// The sub-island (not a pitfall's gap) of the given step in the generated terrain.
	protected Transform SubIsland(int step) {
		// Pitfall pieces share the step number. Requiring a BoxCollider2D keeps only the standable
		// sub-island. First throws if the step was not generated.
		return Under<SubIslandManager>(scene.terrain.transform).First(m => m.step == step && m.GetComponent<BoxCollider2D>() != null).transform;
	}

	// The pit (tagged "Pitfall") of the pitfall just before the given step's island.
	protected Transform Pit(int step) {
		return Under<Transform>(scene.terrain.transform).First(t => t.tag == "Pitfall" && t.parent.GetComponent<SubIslandManager>().step == step);
	}

	// The jump strength whose flight covers dx: range = vx * 2 vy / g, (vx, vy) = (lerp(1.4, 7, s), lerp(16, 32, s)), g = 9.81 * 6.
	protected static float Strength(float dx) {
		// Expanding vx * 2vy = g * dx gives a s² + b s + c = 0; the positive root is the strength.
		// Below the shortest flight (s = 0: 1.4 * 32 / 58.86 ≈ 0.76) the root is negative and is
		// clamped to 0; s = 1 reaches 7 * 64 / 58.86 ≈ 7.61.
		double a = 5.6 * 32, b = 1.4 * 32 + 5.6 * 32, c = 1.4 * 32 - dx * 9.81 * 6;
		return (float)Math.Max(0, (-b + Math.Sqrt(b * b - 4 * a * c)) / (2 * a));
	}

	// Charges to strength s (press, hold s seconds, release); taps (spin) tapAt seconds after take-off if given;
	// then waits until the next jump is allowed (at most `wait` seconds). Returns what the commands printed.
	protected string Jump(float s, float tapAt = -1, float wait = 4) {
		string Invariant(float t) { return t.ToString(CultureInfo.InvariantCulture); }
		// Cleared first so the wait below stops on this jump's re-allow, not on an earlier one.
		canJump = false;
		// The hold is rounded to whole frames, so the charge the game reads matches s rather than
		// a frame more or less.
		string shown = Do("press", "wait " + Invariant((float)Math.Round(s / Engine.FrameTime) * Engine.FrameTime), "release");
		if (tapAt >= 0) shown += Do("wait " + Invariant(tapAt), "tap");
		// Polls in 0.1 s steps. It gives up after `wait` seconds even if no re-allow came, e.g.
		// when the run has ended.
		for (float t = 0; t < wait && !canJump; t += 0.1f) shown += Do("wait 0.1");
		return shown;
	}

	// Jumps so that the doge comes down at world x.
	protected string JumpToX(float x, float tapAt = -1, float wait = 4) { return Jump(Strength(x - scene.mainDoge.transform.position.x), tapAt, wait); }

	// Jumps onto the middle of the given step's sub-island.
	protected string JumpTo(int step, float tapAt = -1, float wait = 4) { return JumpToX(SubIsland(step).position.x + 0.75f, tapAt, wait); }
}
