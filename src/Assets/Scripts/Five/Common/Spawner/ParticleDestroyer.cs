/*
 * Hands its GameObject back to the scene Spawner after duration seconds, restarting the countdown
 * on every enable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Five;

public sealed class ParticleDestroyer : MonoBehaviour
{
    public float duration;

    private void OnEnable()
    {
        StartCoroutine(UnSpawnCoroutine());
    }

    IEnumerator UnSpawnCoroutine()
    {
        float timer = 0f;
        // Counts scaled frame time; a duration of zero or less unspawns immediately.
        while (timer < duration)
        {
            timer += Time.deltaTime;
            yield return null;
        }

        SceneSingleton<Spawner>.Instance.UnSpawn(gameObject);
    }

}
