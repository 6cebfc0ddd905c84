/*
 * Runs a house that reacts once to the player. While the house is enabled, it loops a light sprite
 * animation and keeps one random animal placed between two markers. The first Player trigger gives
 * the gifts random sprites, starts the animal hopping and raises OnGiftGiven, which ChristmasTimer
 * turns into extra time. Both loops run as MEC coroutines under per-instance tags, so OnEnable
 * restarts them, and disabling or destroying the house kills them and re-arms the hit flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MEC;

/// <summary>
/// DO SET ANIMAL AS ANIMAL LAYER
/// </summary>
public class ChristmasHouse : MonoBehaviour
{
    public Sprite[] lightSprite;
    public SpriteRenderer light;
    [Space(10)]
    public Sprite[] giftSprites;
    public SpriteRenderer[] gift;
    [Space(10)]
    public GameObject[] animalSprites;
    public Transform[] animalSpawnRange;

    public static event Action OnGiftGiven;

    private bool isHit = false;
    private string lightTag;
    private string jumpTag;
    /// <summary>
    /// Holds the animals this house spawned. OnEnable destroys and clears them before adding one
    /// new animal, so the list has a single entry after each enable.
    /// </summary>
    private List<GameObject> spawnedAnimalSprites = new List<GameObject>();

    void OnDisable()
    {
        Hide();
    }
    void OnDestroy()
    {
        Hide();
    }
    void Hide()
    {
        // Builds the tags if OnEnable has not set them yet, so the kills always name this
        // instance's tags.
        if (lightTag == null)
        {
            lightTag = this.GetHashCode() + "Light";
            jumpTag = this.GetHashCode() + "Jump";
        }

        Timing.KillCoroutines(lightTag);
        Timing.KillCoroutines(jumpTag);
        // Re-arms the trigger so a re-enabled house can give gifts again.
        isHit = false;
    }
    void OnEnable()
    {
        lightTag = this.GetHashCode() + "Light";
        jumpTag = this.GetHashCode() + "Jump";

        Timing.KillCoroutines(lightTag);
        Timing.RunCoroutine(LightAnimation(), lightTag);

        for (int i = 0; i < gift.Length; i++)
        {
            gift[i].sprite = null;
            // Each gift starts empty with a random scale from 0.3 to 1; for example, t = 0.5 gives
            // 0.65.
            gift[i].transform.localScale = Vector3.Lerp(Vector3.one * 0.3f, Vector3.one, UnityEngine.Random.Range(0.0f, 1.0f));
        }

        //Animal
        for (int i = spawnedAnimalSprites.Count - 1; i >= 0; i--)
        {
            Destroy(spawnedAnimalSprites[i]);
        }
        spawnedAnimalSprites.Clear();
        // Picks a random prefab and a random point on the line between the two spawn markers; the
        // x scale of -1 below mirrors it.
        var newAnimal = Instantiate(animalSprites[UnityEngine.Random.Range(0, animalSprites.Length)], Vector3.Lerp(animalSpawnRange[0].position, animalSpawnRange[1].position, UnityEngine.Random.Range(0.0f, 1.0f)), Quaternion.identity);
        newAnimal.transform.SetParent(this.transform);
        newAnimal.transform.localScale = new Vector3(-1, 1, 1);
        spawnedAnimalSprites.Add(newAnimal);
    }
    IEnumerator<float> LightAnimation()
    {
        while (true)
        {
            for (int i = 0; i < lightSprite.Length; i++)
            {
                light.sprite = lightSprite[i];
                yield return Timing.WaitForSeconds(0.25f);
            }

            // Waits one frame per cycle, so an empty lightSprite array still yields instead of
            // spinning; four sprites take 1 s plus a frame.
            yield return 0f;
        }
    }

    void OnTriggerEnter2D(Collider2D hit)
    {
        if (hit.tag.Equals("Player") && !isHit)
        {
            isHit = true;
            Activate();
        }
    }

    void Activate()
    {
        for (int i = 0; i < gift.Length; i++)
        {
            gift[i].sprite = giftSprites[UnityEngine.Random.Range(0, giftSprites.Length)];
        }

        Timing.KillCoroutines(jumpTag);
        Timing.RunCoroutine(Jump(), jumpTag);

        OnGiftGiven?.Invoke();
    }

    IEnumerator<float> Jump()
    {
        while (true)
        {
            // Animals hop one after another, and each waits for its 0.1 s move; with the one
            // spawned animal a cycle takes about 0.1 + 0.14 + 0.1 + 1 = 1.34 s.
            for (int i = 0; i < spawnedAnimalSprites.Count; i++)
            {
                Vector3 newPos = spawnedAnimalSprites[i].transform.localPosition;
                newPos = new Vector3(newPos.x, newPos.y + 1.25f, newPos.z);
                yield return Timing.WaitUntilDone(Timing.RunCoroutine(Auto.MoveTo(spawnedAnimalSprites[i].transform, newPos, 0.1f, EaseType.Linear, jumpTag), jumpTag));
            }

            yield return Timing.WaitForSeconds(0.14f);

            for (int i = 0; i < spawnedAnimalSprites.Count; i++)
            {
                Vector3 newPos = spawnedAnimalSprites[i].transform.localPosition;
                newPos = new Vector3(newPos.x, newPos.y - 1.25f, newPos.z);
                yield return Timing.WaitUntilDone(Timing.RunCoroutine(Auto.MoveTo(spawnedAnimalSprites[i].transform, newPos, 0.1f, EaseType.Linear, jumpTag), jumpTag));
            }

            yield return Timing.WaitForSeconds(1f);
        }
    }
}
