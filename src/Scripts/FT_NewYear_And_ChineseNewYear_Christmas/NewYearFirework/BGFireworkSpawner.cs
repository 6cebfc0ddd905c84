/*
 * Spawns firework effects in the new year and chinese new year areas. While in game, a loop drops
 * a random background firework every 1 to 2 s, and each trampoline hit adds one random hit
 * firework 0.35 s later. Each spawn lands at a random point in the rectangle between the two
 * corner transforms and raises OnFireworkSpawn. Both coroutines share spawnTag, so leaving the
 * game stops the loop and any pending delayed spawn.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MEC;

/// <summary>
/// Need to be above Corgi. Below corgi or ground darken quality will decrease.
/// </summary>
public class BGFireworkSpawner : MonoBehaviour
{
    public static event Action OnFireworkSpawn;

    public Transform spawnPoint_TL;
    public Transform spawnPoint_BR;

    public GameObject[] bgFirework;
    public GameObject[] hitFirework;

    private string spawnTag;

    void Awake()
    {
        spawnTag = this.GetHashCode() + "Spawn";

        GameStateManager.OnGameInGame += SpawnBGFireworks;
        GameStateManager.OnGameNotInGame += StopSpawn;

        Trampoline.OnTrampolineHit += Spawn;
    }

    Vector3 GetRandomSpawnPoint()
    {
        // x is drawn between TL and BR, y between BR and TL, and z is taken from TL.
        return new Vector3(UnityEngine.Random.Range(spawnPoint_TL.position.x, spawnPoint_BR.position.x), UnityEngine.Random.Range(spawnPoint_BR.position.y, spawnPoint_TL.position.y), spawnPoint_TL.position.z);
    }

    GameObject GetRandomBGFirework()
    {
        // Returns null for a missing or empty array; both spawn paths check their array before
        // calling.
        if (bgFirework == null || bgFirework.Length <= 0) return null;
        return bgFirework[UnityEngine.Random.Range(0, bgFirework.Length)];
    }

    GameObject GetRandomHitFirework()
    {
        if (hitFirework == null || hitFirework.Length <= 0) return null;
        return hitFirework[UnityEngine.Random.Range(0, hitFirework.Length)];
    }
    
    void SpawnBGFireworks()
    {
        if (!AreaManager.i.GetArea().name.ToLower().Equals("new year")
            && !AreaManager.i.GetArea().name.ToLower().Equals("chinese new year")) return;

        // This does not kill an earlier loop, so each start adds a loop under spawnTag until
        // StopSpawn runs.
        Timing.RunCoroutine(_SpawnBGFireworks(), spawnTag);
    }

    IEnumerator<float> _SpawnBGFireworks()
    {
        if (bgFirework == null || bgFirework.Length <= 0) yield break;

        while (true)
        {
            // The wait comes before the spawn, so the first background firework appears 1 to 2 s
            // after play starts.
            yield return Timing.WaitForSeconds(UnityEngine.Random.Range(1.0f, 2.0f));

            GameObject newFirework = GetRandomBGFirework();
            Instantiate(newFirework, GetRandomSpawnPoint(), newFirework.transform.rotation);

            OnFireworkSpawn?.Invoke();
        }
    }

    void StopSpawn()
    {
        Timing.KillCoroutines(spawnTag);
    }

    void Spawn()
    {
        if (!AreaManager.i.GetArea().name.ToLower().Equals("new year")
            && !AreaManager.i.GetArea().name.ToLower().Equals("chinese new year")) return;

        if (hitFirework == null || hitFirework.Length <= 0) return;
        Timing.RunCoroutine(DelaySpawn(), spawnTag);
    }

    IEnumerator<float> DelaySpawn()
    {
        yield return Timing.WaitForSeconds(0.35f);

        GameObject newFirework = GetRandomHitFirework();
        Instantiate(newFirework, GetRandomSpawnPoint(), newFirework.transform.rotation);

        OnFireworkSpawn?.Invoke();
    }
}
