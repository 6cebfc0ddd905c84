/*
 * Plays the attached particle system 0.65 seconds after the goal-pass event fires. A per-instance
 * coroutine tag lets a repeated event restart the wait, and lets destruction cancel the wait along
 * with the subscription.
 */
using UnityEngine;
using Random = UnityEngine.Random;
using MEC;
using System.Collections.Generic;

public class GameEndConfetti : MonoBehaviour {
    ParticleSystem particle;
    
    string playTag;

    private void Awake() {
        particle = GetComponent<ParticleSystem>();
        playTag = GetHashCode() + "Play";
        LandingGoalChecker.OnGoalPass += Play;
    }

    private void OnDestroy() {
        Timing.KillCoroutines(playTag);
        LandingGoalChecker.OnGoalPass -= Play;
    }

    void Play() {
        Timing.KillCoroutines(playTag);
        Timing.RunCoroutine(_Play(), playTag);
    }
    IEnumerator<float> _Play() {
        yield return Timing.WaitForSeconds(0.65f);
        particle.Play();
    }
}
