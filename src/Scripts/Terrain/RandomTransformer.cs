/*
 * Randomises the object each time it is enabled. It may flip the object around Y, offsets its x
 * and y either from the current position or from zero, sets a uniform x/y scale, and sets a random
 * z rotation. Relative offsets add up across repeated enables.
 */
using UnityEngine;

public class RandomTransformer : MonoBehaviour
{
    public bool randomFlip;
    public bool relativeRandomX = true, relativeRandomY;
    public Vector2 randomY;
    public Vector2 randomX;
    public Vector2 randomScale = Vector2.one;
    public Vector2 randomRot;

    void OnEnable()
    {
        if(randomFlip)
        {
            int decide = Random.Range(0, 100);

            // Random.Range(0, 100) yields 0..99, so 51..99 flips: 49 of 100 cases.
            if(decide > 50)
            {
                transform.Rotate(0, 180f, 0);
            }
        }

        transform.position = new Vector3((relativeRandomX ? transform.position.x : 0f) + Random.Range(randomX.x, randomX.y),
            (relativeRandomY ? transform.position.y : 0f) + Random.Range(randomY.x, randomY.y),
            transform.position.z);

        float scale = Random.Range(randomScale.x, randomScale.y);
        transform.localScale = new Vector3(scale, scale, transform.localScale.z);
        transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, Random.Range(randomRot.x, randomRot.y));
    }
}
