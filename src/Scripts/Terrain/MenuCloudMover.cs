/*
 * Bobs a menu cloud up and down around its starting height forever. Each leg eases from the
 * current y to a random offset between -1 and 1, and takes four seconds at speed 0.25.
 */
using MEC;
using System.Collections.Generic;
using UnityEngine;

public class MenuCloudMover : MonoBehaviour
{
    float origY;
    Vector2 randomMove = new Vector2(-1f, 1f);
    float floatSpd = .25f;

    void Awake()
    {
        origY = transform.position.y;
        Timing.RunCoroutine(Float());
    }

    IEnumerator<float> Float()
    {
        float lerp = 0f;
        float move = Random.Range(randomMove.x, randomMove.y);
        float firstY = transform.position.y;

        while (true)
        {
            lerp += Timing.DeltaTime * floatSpd;

            transform.position = new Vector3(transform.position.x, Mathf.Lerp(firstY, origY + move, lerp), transform.position.z);

            // At the end of a leg, the excess fraction is carried over and a new target is picked.
            // The loop then repeats without yielding, so the new leg starts in the same frame.
            if(lerp >= 1f)
            {
                lerp--;
                firstY = transform.position.y;
                move = Random.Range(randomMove.x, randomMove.y);
            }
            else
            {
                yield return 0f;
            }
        }
    }
}
