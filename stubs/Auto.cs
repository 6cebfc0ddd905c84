// Stand-in for the Auto tween helpers (MEC coroutines that move, scale, rotate and shake transforms) and EaseType.
using System;
using System.Collections.Generic;
using MEC;
using UnityEngine;

public enum EaseType { Linear, SineIn, QuadIn, QuadOut, QuadInOut, CubeOut }

// Each tween is an IEnumerator<float> for Timing.RunCoroutine: its first step sets the start value, then it
// advances by Timing.DeltaTime a frame at a time and ends exactly at the target. The string is the tween's
// tag: Timing.KillCoroutines(tag) stops it even when it was run without a tag.
public static class Auto
{
	public static IEnumerator<float> MoveTo(this Transform transform, Vector3 target, float duration, string tag = null) { return MoveTo(transform, target, duration, EaseType.Linear, tag); }
	public static IEnumerator<float> MoveTo(this Transform transform, Vector3 target, float duration, EaseType ease, string tag = null)
	{
		return Tween(transform, duration, ease, tag, () => {
			Vector3 from = transform.localPosition;
			return p => transform.localPosition = Lerp(from, target, p);
		});
	}

	public static IEnumerator<float> MoveRectTo(this RectTransform transform, Vector2 target, float duration, string tag = null) { return MoveRectTo(transform, target, duration, EaseType.Linear, tag); }
	public static IEnumerator<float> MoveRectTo(this RectTransform transform, Vector2 target, float duration, EaseType ease, string tag = null)
	{
		return Tween(transform, duration, ease, tag, () => {
			Vector2 from = transform.anchoredPosition;
			return p => transform.anchoredPosition = p >= 1f ? target : new Vector2(from.x + (target.x - from.x) * p, from.y + (target.y - from.y) * p);
		});
	}

	public static IEnumerator<float> ScaleTo(this Transform transform, Vector3 target, float duration, string tag = null) { return ScaleTo(transform, target, duration, EaseType.Linear, tag); }
	public static IEnumerator<float> ScaleTo(this Transform transform, Vector3 target, float duration, EaseType ease, string tag = null)
	{
		return Tween(transform, duration, ease, tag, () => {
			Vector3 from = transform.localScale;
			return p => transform.localScale = Lerp(from, target, p);
		});
	}

	// Jumps to the given scale, then goes back to the scale it had.
	public static IEnumerator<float> ScaleFrom(this Transform transform, Vector3 from, float duration, string tag = null) { return ScaleFrom(transform, from, duration, EaseType.Linear, tag); }
	public static IEnumerator<float> ScaleFrom(this Transform transform, Vector3 from, float duration, EaseType ease, string tag = null)
	{
		return Tween(transform, duration, ease, tag, () => {
			Vector3 target = transform.localScale;
			return p => transform.localScale = Lerp(from, target, p);
		});
	}

	// Interpolates the euler angles as numbers, so (0,0,-360) from (0,0,0) is one full turn.
	public static IEnumerator<float> RotateEulerTo(this Transform transform, Vector3 target, float duration, string tag = null)
	{
		return Tween(transform, duration, EaseType.Linear, tag, () => {
			Vector3 e = transform.localEulerAngles;
			Vector3 from = new Vector3(Near360(e.x), Near360(e.y), Near360(e.z));
			return p => transform.localEulerAngles = Lerp(from, target, p);
		});
	}

	public static IEnumerator<float> RotateTo(this Transform transform, Quaternion target, float duration, string tag = null)
	{
		return Tween(transform, duration, EaseType.Linear, tag, () => {
			Quaternion from = transform.localRotation;
			return p => transform.localRotation = p >= 1f ? target : Quaternion.Slerp(from, target, p);
		});
	}

	// Jitters localPosition by up to amount on each axis, fading out, and puts it back where it was.
	public static IEnumerator<float> Shake(this Transform transform, Vector3 amount, float duration)
	{
		return Tween(transform, duration, EaseType.Linear, null, () => {
			Vector3 home = transform.localPosition;
			return p => {
				float k = 1f - p;
				transform.localPosition = p >= 1f ? home : new Vector3(
					home.x + UnityEngine.Random.Range(-amount.x, amount.x) * k,
					home.y + UnityEngine.Random.Range(-amount.y, amount.y) * k,
					home.z + UnityEngine.Random.Range(-amount.z, amount.z) * k);
			};
		});
	}

	static IEnumerator<float> Tween(Transform transform, float duration, EaseType ease, string tag, Func<Action<float>> begin)
	{
		IEnumerator<float> run = Run(transform, duration, ease, begin);
		return string.IsNullOrEmpty(tag) ? run : new TaggedRoutine(run, tag);
	}

	static IEnumerator<float> Run(Transform transform, float duration, EaseType ease, Func<Action<float>> begin)
	{
		if (transform == null) yield break;
		Action<float> apply = begin();
		float time = 0f;
		while (time < duration)
		{
			apply(Ease(ease, time / duration));
			yield return 0f;
			if (transform == null) yield break;	// destroyed meanwhile
			time += Timing.DeltaTime;
		}
		apply(1f);
	}

	static float Ease(EaseType ease, float t)
	{
		switch (ease)
		{
			case EaseType.SineIn: return 1f - (float)Math.Cos(t * Math.PI * 0.5);
			case EaseType.QuadIn: return t * t;
			case EaseType.QuadOut: return t * (2f - t);
			case EaseType.QuadInOut: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
			case EaseType.CubeOut: return 1f - (1f - t) * (1f - t) * (1f - t);
			default: return t;
		}
	}

	static Vector3 Lerp(Vector3 a, Vector3 b, float p)
	{
		if (p >= 1f) return b;
		return new Vector3(a.x + (b.x - a.x) * p, a.y + (b.y - a.y) * p, a.z + (b.z - a.z) * p);
	}

	static float Near360(float angle) { return Math.Abs(angle - 360f) < 0.001f ? 0f : angle; }
}
