/*
 * Spawns balls along the left edge moving right: an endless loop starts bursts at random
 * intervals, and each burst instantiates a random number of balls with random heights, speeds and
 * spacing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BallSpawner : MonoBehaviour
{
    [Header("References")]
    public Transform spawnBottomLeftPoint;
    public Transform spawnTopLeftPoint;
    public Rigidbody2D ballPrefab;
    [Header("Settings")]
    public float minSpeed;
    public float maxSpeed;
    public int minBurstCount;
    public int maxBurstCount;
    public float minTimeWithinBurst;
    public float maxTimeWithinBurst;
    public float minTimeBetweenBursts;
    public float maxTimeBetweenBursts;

    private void OnEnable()
    {
        StartCoroutine(MainSpawnLoop());
    }

    protected IEnumerator MainSpawnLoop()
    {
        while (true)
        {
            // Integer Random.Range excludes its maximum, so a burst holds minBurstCount to
            // maxBurstCount - 1 balls; bursts are not awaited and can overlap.
            StartCoroutine(DoBurst(Random.Range(minBurstCount, maxBurstCount)));
            yield return new WaitForSeconds(Random.Range(minTimeBetweenBursts, maxTimeBetweenBursts));
        }
    }

    protected IEnumerator DoBurst(int numInBurst)
    {
        for(int i = 0; i < numInBurst; i++)
        {
            Rigidbody2D spawnedBall = Instantiate(ballPrefab);
            // X and z come from the bottom-left point; y is random between the two points'
            // heights.
            spawnedBall.transform.position = new Vector3(spawnBottomLeftPoint.position.x, Random.Range(spawnBottomLeftPoint.position.y, spawnTopLeftPoint.position.y), spawnBottomLeftPoint.position.z);
            spawnedBall.velocity = Vector2.right * Random.Range(minSpeed, maxSpeed);
            yield return new WaitForSeconds(Random.Range(minTimeWithinBurst, maxTimeWithinBurst));
        }
    }
}
