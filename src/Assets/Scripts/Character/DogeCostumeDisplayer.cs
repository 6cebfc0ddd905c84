/*
 * Hides a costume sprite on enable, and on ShowCostume draws the party slot's saved costume one
 * sorting step above the anchor mesh, placed at that doge's sunglasses point.
 */
using UnityEngine;
using Anima2D;

public class DogeCostumeDisplayer : MonoBehaviour
{
    SpriteRenderer sprite;

    public SpriteMeshInstance spriteOrderAnchor;
    public int index = -1;

    void OnEnable()
    {
        sprite = GetComponent<SpriteRenderer>();
        sprite.color = new Color(1, 1, 1, 0);
    }

    public void ShowCostume()
    {
        sprite.color = new Color(1, 1, 1, 0);
        sprite.sortingOrder = spriteOrderAnchor.sortingOrder + 1;

        if (index < 0) return;

        if (GameStateManager.i.squadShop.enabled ||
            (!GameStateManager.i.squadShop.enabled && !PlayerPrefs.HasKey("PowerUp_Sunglasses")))
        {
            CostumeList costume = CostumeDataManager.i.costumeList[PlayerPrefs.GetInt("PartyCostume_" + index)];
            sprite.sprite = costume.sprite;

            Vector3 sunglasses = DogeDataManager.i.dogeList[PlayerPrefs.GetInt("Party_" + index)].sunglassesPoint;
            // Axes are swapped and x is negated: sunglasses (0.2, 0.5, 0) with offset (0.1, 0.05)
            // give local position (0.55, -0.1, 0).
            transform.localPosition = new Vector3(sunglasses.y + costume.posOffset.y, -sunglasses.x + costume.posOffset.x, sunglasses.z);
            sprite.color = new Color(1, 1, 1, 1);
        }
    }
}
