/*
 * Turns this object's circle collider on when a jump starts and off on game-state, party hit, lose
 * and revive events, raising a static notification for each switch. Overloads that ignore their
 * extra parameters let the same logic attach to events with different signatures.
 */
using UnityEngine;

public class DogeCollider : MonoBehaviour
{
    public static OnInvulnerableStartEvent OnInvulnerableStart;
    public static OnInvulnerableEndEvent OnInvulnerableEnd;

    public delegate void OnInvulnerableStartEvent();
    public delegate void OnInvulnerableEndEvent();

    CircleCollider2D col;
    float invulnerableLength = 2.5f;

    void Awake()
    {
        col = GetComponent<CircleCollider2D>();

        GameStateManager.OnGameNotInGame += TurnOff;
        JumpInputs.OnJump += TurnOn;
        DogeParty.OnDogePartyHit += TurnOff;
        DogeParty.OnDogePartyLose += TurnOff;
        DogeParty.OnDogePartyRevive += TurnOff;
    }

    void TurnOn(float a)
    {
        TurnOn();
    }

    void TurnOn()
    {
        col.enabled = true;

        if (OnInvulnerableEnd != null)
            OnInvulnerableEnd();
    }

    void TurnOff()
    {
        TurnOff(true);
    }

    void TurnOff(bool finalDoge, bool b)
    {
        TurnOff(finalDoge);
    }

    /// <summary>
    /// Raises OnInvulnerableStart only when finalDoge is false; the parameterless overload passes
    /// true, so turning off through it raises nothing.
    /// </summary>
    void TurnOff(bool finalDoge)
    {
        col.enabled = false;

        if (!finalDoge && OnInvulnerableStart != null)
            OnInvulnerableStart();
    }
}
