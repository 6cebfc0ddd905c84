/*
 * On enable, puts the sprite on backLayer or frontLayer. The roll covers 0..100, so a chance of 50
 * selects backLayer in 51 of 101 cases.
 */
using UnityEngine;

public class SemiRandomLayerOrder : MonoBehaviour
{
    [Range(0, 100)]
    public int randomChance = 50;

    public int backLayer = -50, frontLayer = 50;

    void OnEnable()
    {
        SpriteRenderer spriteRend = GetComponent<SpriteRenderer>();

        int prob = Random.Range(0, 101);

        spriteRend.sortingOrder = prob <= randomChance ? backLayer : frontLayer;
    }
}
