/*
 * Animates a background character while the game is in play. Entering play starts two coroutines
 * under one per-instance tag: one periodically picks an unlocked character that is not in the
 * current party and sends it along a hop arc, the other spins a separate transform. Leaving play
 * kills both through that tag, and each hop cycle begins by resetting the position to its starting
 * point.
 */
using System.Collections.Generic;
using MEC;
using UnityEngine;

public class BackgroundDoge : MonoBehaviour
{
    private Vector3 origPos;
    public float xDist = 20;
    public float yDist = 70;
    private float spd = 0.35f;
    public Transform transformP;
    public SpriteRenderer charSprite;
    private DogeParty dogeParty;
    private string moveTag;

    private void Awake()
    {
        // The instance hash makes the tag specific to this object, so KillCoroutines here stops
        // only its own Move and Rot.
        moveTag = GetHashCode() + "Move";
        origPos = transform.localPosition;
        dogeParty = GameObject.Find("Game Scripts").GetComponent<DogeParty>();
        GameStateManager.OnGameInGame += StartMove;
        GameStateManager.OnGameNotInGame += EndMove;
    }

    private void StartMove()
    {
        Timing.KillCoroutines(moveTag);
        Timing.RunCoroutine(Move(), moveTag);
        Timing.RunCoroutine(Rot(), moveTag);
    }

    private void EndMove()
    {
        Timing.KillCoroutines(moveTag);
    }

    private IEnumerator<float> Move()
    {
        while (true)
        {
            transform.localPosition = origPos;
            yield return Timing.WaitForSeconds(Random.Range(1f, 10f));

            DogeData newDoge = null;
            DogeData[] party = dogeParty.GetParty();
            bool sameDoge = false;
            // With no more unlocks than party members, every unlocked pick could match the party
            // and the search below would never end, so this cycle is skipped.
            if (DogeDataManager.i.GetTotalDogeUnlocks() <= party.Length)
                continue;
            // Rerolls until a random unlocked character whose name is not in the party comes up,
            // waiting one frame per try.
            while (newDoge == null)
            {
                sameDoge = false;
                DogeData possibleDoge = DogeDataManager.i.GetRandomDogeData(DogeDataManager.LockType.UnlockedOnly);
                for (int a = 0; a < party.Length; a++)
                {
                    if (party[a].name == possibleDoge.name)
                    {
                        sameDoge = true;
                        break;
                    }
                }
                if (!sameDoge)
                    newDoge = possibleDoge;
                yield return 0;
            }

            charSprite.sprite = newDoge.sprite;

            while (origPos.x + xDist > transform.localPosition.x)
            {
                // With defaults xDist 20 and spd 0.35, x advances 7 units per second, so a hop
                // takes about 2.9 s, while y moves 49 units per second.
                float xUpdate = xDist * (Timing.DeltaTime * spd);
                float yUpdate = yDist * (Timing.DeltaTime * spd * 2);
                // Progress runs from 0 at the origin to 1 at xDist: y rises below 0.45, rises at
                // half rate from 0.45 to 0.55, and falls above 0.55, giving a rough arc.
                float xClampPos = Mathf.InverseLerp(origPos.x, origPos.x + xDist, transform.localPosition.x);
                if (xClampPos >= 0.45f && xClampPos <= 0.55f)
                    yUpdate = yUpdate * 0.5f;
                else if (xClampPos > 0.55f)
                    yUpdate = -yUpdate;
                transform.Translate(new Vector3(xUpdate, yUpdate, 0));
                yield return 0;
            }
        }
    }

    private IEnumerator<float> Rot()
    {
        while (true)
        {
            transformP.Rotate(new Vector3(0, 0, -980 * Timing.DeltaTime));
            yield return 0;
        }
    }
}
