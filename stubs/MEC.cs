// Stand-in for More Effective Coroutines (MEC): Timing runs IEnumerator<float> coroutines per segment, ticked by the engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace MEC
{
	public enum Segment { Update, FixedUpdate, LateUpdate, EndOfFrame }

	public struct CoroutineHandle
	{
		internal readonly int id;
		internal CoroutineHandle(int id) { this.id = id; }
	}

	public static class Timing
	{
		sealed class Routine
		{
			public int id;
			public IEnumerator<float> it;
			public Segment segment;
			public string tag;
			public float resumeAt = float.NegativeInfinity;	// local time of its segment to resume at
			public int heldUntilTick;	// runs only in a tick numbered above this
			public int lastRunTick = -1;
			public Routine waitingOn;	// WaitUntilDone target
			public List<Routine> waiters;
			public bool done, running;
		}

		static readonly List<Routine>[] segmentRoutines = { new List<Routine>(), new List<Routine>(), new List<Routine>(), new List<Routine>() };
		static readonly float[] localTimes = new float[4];
		static readonly int[] ticks = new int[4];
		static readonly Dictionary<int, Routine> live = new Dictionary<int, Routine>();
		static Routine current;
		static int nextId, generation, ticking = -1;	// ticking: the segment in Tick, or -1

		// The time step of the segment being ticked (scaled by Time.timeScale).
		public static float DeltaTime { get; private set; }

		// Local time of the running coroutine's segment (Update's outside a coroutine).
		public static float LocalTime { get { return localTimes[current != null ? (int)current.segment : 0]; } }

		public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine) { return RunCoroutine(coroutine, Segment.Update, null); }
		public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine, string tag) { return RunCoroutine(coroutine, Segment.Update, tag); }

		public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine, Segment segment, string tag)
		{
			if (coroutine == null) return default(CoroutineHandle);
			TaggedRoutine tagged = coroutine as TaggedRoutine;
			if (string.IsNullOrEmpty(tag) && tagged != null) tag = tagged.Tag;
			Routine r = new Routine { id = ++nextId, it = coroutine, segment = segment, tag = string.IsNullOrEmpty(tag) ? null : tag };
			r.heldUntilTick = ticks[(int)segment];
			live[r.id] = r;
			segmentRoutines[(int)segment].Add(r);
			Step(r);
			return new CoroutineHandle(r.id);
		}

		// Ends every coroutine with this tag; one running now stops when it next yields. Returns how many.
		public static int KillCoroutines(string tag)
		{
			if (string.IsNullOrEmpty(tag)) return 0;
			int n = 0;
			foreach (Routine r in new List<Routine>(live.Values))
				if (r.tag == tag) { End(r); n++; }
			return n;
		}

		// Yield this to resume after the given seconds of the segment's local time.
		public static float WaitForSeconds(float seconds) { return LocalTime + seconds; }

		// Yield this to hold the running coroutine until the handle's coroutine ends.
		public static float WaitUntilDone(CoroutineHandle handle)
		{
			Routine target;
			if (current == null || !live.TryGetValue(handle.id, out target) || target == current) return 0f;
			if (target.waiters == null) target.waiters = new List<Routine>();
			target.waiters.Add(current);
			current.waitingOn = target;
			return float.NaN;
		}

		// Called by the engine once per segment step with the scaled time step.
		public static void Tick(Segment segment, float deltaTime)
		{
			int s = (int)segment, gen = generation;
			ticks[s]++;
			localTimes[s] += deltaTime;
			DeltaTime = deltaTime;
			ticking = s;
			try
			{
				foreach (Routine r in segmentRoutines[s].ToArray())
				{
					if (gen != generation) return;
					if (r.done || r.waitingOn != null || r.heldUntilTick >= ticks[s] || r.resumeAt > localTimes[s]) continue;
					Step(r);
				}
				segmentRoutines[s].RemoveAll(r => r.done);
			}
			finally { ticking = -1; }
		}

		// Drops every coroutine and restarts the clocks (new scene).
		public static void ResetAll()
		{
			generation++;
			foreach (Routine r in live.Values)
			{
				r.done = true;
				if (!r.running) r.it.Dispose();
			}
			live.Clear();
			for (int s = 0; s < 4; s++) { segmentRoutines[s].Clear(); localTimes[s] = 0f; ticks[s] = 0; }
			DeltaTime = 0f;
		}


		static void Step(Routine r)
		{
			Routine prev = current;
			current = r;
			r.running = true;
			r.lastRunTick = ticks[(int)r.segment];
			bool more = false, threw = false;
			float value = 0f;
			try
			{
				more = r.it.MoveNext();
				if (more) value = r.it.Current;
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("MEC: coroutine " + (r.tag ?? "(untagged)") + " threw, dropped: " + e);
				threw = true;
			}
			finally
			{
				r.running = false;
				current = prev;
			}
			if (!more || r.done) { End(r, !more && !threw); return; }
			r.heldUntilTick = ticks[(int)r.segment];
			r.resumeAt = float.IsNaN(value) ? float.NegativeInfinity : value;
		}

		// finished: it ran to its end (not killed), so a waiter of its segment that has not run in this tick goes on at once.
		static void End(Routine r, bool finished = false)
		{
			if (!r.running) r.it.Dispose();
			if (r.done) return;
			r.done = true;
			live.Remove(r.id);
			if (r.waitingOn != null && r.waitingOn.waiters != null) r.waitingOn.waiters.Remove(r);
			if (r.waiters == null) return;
			int gen = generation;
			foreach (Routine w in r.waiters.ToArray())
			{
				if (w.waitingOn != r || gen != generation) continue;
				w.waitingOn = null;
				w.resumeAt = float.NegativeInfinity;
				w.heldUntilTick = ticks[(int)w.segment];	// otherwise it resumes at its segment's next tick
				if (finished && ticking == (int)w.segment && w.lastRunTick != ticks[ticking] && !w.done) Step(w);
			}
		}
	}

	// A coroutine carrying the tag it is killed by when run without one (the Auto tweens).
	internal sealed class TaggedRoutine : IEnumerator<float>
	{
		public readonly string Tag;
		readonly IEnumerator<float> inner;
		public TaggedRoutine(IEnumerator<float> inner, string tag) { this.inner = inner; Tag = tag; }
		public float Current { get { return inner.Current; } }
		object IEnumerator.Current { get { return inner.Current; } }
		public bool MoveNext() { return inner.MoveNext(); }
		public void Reset() { inner.Reset(); }
		public void Dispose() { inner.Dispose(); }
	}
}
