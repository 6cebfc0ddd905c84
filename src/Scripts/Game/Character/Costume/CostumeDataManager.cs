/*
 * Keeps a static handle to costume sprites with position offsets, and picks a random costume the
 * player has unlocked.
 */
using UnityEngine;

[System.Serializable]
public class CostumeList {
    public Sprite sprite;
    public Vector3 posOffset;
}

public class CostumeDataManager : MonoBehaviour {
    public static CostumeDataManager i;

    public CostumeList[] costumeList;

    void Awake () {
        i = this;
    }

    public int GetRandomUnlockedCostume () {
        int result = 0;
        //Loop until can get unlocked costume
        do {
            //Get random
            result = Random.Range (0, costumeList.Length);
        } while (result != 0 && !PlayerPrefs.HasKey ("Costume Unlocked " + costumeList[result].sprite.name));

        return result;
    }
}
