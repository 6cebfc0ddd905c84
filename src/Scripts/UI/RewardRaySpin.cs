/*
 * Rotates the object around Z without stopping, one full turn every 25 seconds, using MEC
 * coroutines tagged per instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Anima2D;
using MEC;

public class RewardRaySpin : MonoBehaviour
{
	private string spinTag;

	void Awake()
	{
		spinTag = this.GetHashCode() + "Spin";
	}

	void Start()
	{
		Timing.RunCoroutine(Spin (), spinTag);
	}

	IEnumerator<float> Spin()
	{
		float spinTime = 25.0f;
		while (true)
		{
			// Resetting to zero before each tween makes the -360 target produce a whole turn every
			// cycle.
			transform.localEulerAngles = Vector3.zero;
			yield return Timing.WaitUntilDone(Timing.RunCoroutine(Auto.RotateEulerTo (transform, new Vector3(0.0f, 0.0f, -360.0f), spinTime, spinTag), spinTag));
		}
	}
}
