/*
 * Each time the object is enabled, it gives the sprite a random alpha within alphaRange and keeps
 * its colour channels.
 */
using UnityEngine;

public class RandomSpriteAlpha : MonoBehaviour
{
    SpriteRenderer spriteRend;

    public Vector2 alphaRange = new Vector2(0f, 1f);

    void OnEnable()
    {
        if (spriteRend == null)
        {
            spriteRend = GetComponent<SpriteRenderer>();
        }

        spriteRend.color = new Color(spriteRend.color.r, spriteRend.color.g, spriteRend.color.b, Random.Range(alphaRange.x, alphaRange.y));
    }
}
