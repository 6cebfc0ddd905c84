/*
 * Passes PlayAreaClamper's clamp-done event on as OnJumpFinish, subscribing in Awake and
 * unsubscribing in OnDestroy.
 */
using MEC;
using UnityEngine;

public class JumpFinisher : MonoBehaviour {
    public static OnJumpFinishEvent OnJumpFinish;
    public delegate void OnJumpFinishEvent();

    private void Awake() {
        PlayAreaClamper.OnClampDone += Finish;
    }

    private void OnDestroy() {
        PlayAreaClamper.OnClampDone -= Finish;
    }

    private void Finish() {
        if(OnJumpFinish != null)
            OnJumpFinish();
    }
}
