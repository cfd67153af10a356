/*
 * Spawns objects at random inside a rectangle, keeping server and clients in step. GenerateSpawns
 * runs only on a server or when offline. It sizes spawnList, places a random template at a random
 * spot and rotation in each slot, and repeats each step to the other peers with buffered RPCs.
 * Update then shows one entry every spawnTime seconds, moving it to a spot that every
 * DoNotSpawnOnThis accepts before calling SpawnHere locally and over the network.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class RandomSpawnZone : MonoBehaviour
{
    public float spawnTime = 20.0f;
    private int currentSpawn = 0;
    public Rect spawnArea;

    public float timeToNextSpawn = 0.0f;

    public RandomSpawn[] spawns;

    public RandomSpawn[] spawnList;
    public int maxSpawnTries = 5;

    private Vector3 nextSpawnSpot;

    public void Start()
    {
        timeToNextSpawn = spawnTime;
    }

    public void GenerateSpawns(int numObjects)
    {
        StartCoroutine(GenerateSpawns_coroutine(numObjects));
    }

    IEnumerator GenerateSpawns_coroutine(int numObjects)
    {
        if (spawns.Length == 0)
        {
            yield break;
        }

        // Clients get the list only through the server's RPCs.
        if (Network.peerType == NetworkPeerType.Client)
        {
            yield break;
        }

        this.SetNumberOfSpawns(numObjects);
        if (Network.isServer)
        {
            // Waits until the network view has an ID, since an RPC can't be sent before then.
            while (this.networkView.viewID == NetworkViewID.unassigned)
            {
                yield return null;
            }
            // Buffered RPCs are replayed to peers that join later, so they build the same list.
            networkView.RPC("SetNumberOfSpawns", RPCMode.OthersBuffered, new object[] { numObjects });
        }

        for (int i = 0; i < numObjects; ++i)
        {
            // The int overload of Random.Range excludes its upper bound, so every template index
            // is valid.
            int index = Random.Range(0, spawns.Length);
            Vector3 position = RandomSpot();
            Quaternion rotation = RandomRot();
            Generate(i, index, position, rotation);
            if (Network.isServer)
                networkView.RPC("Generate", RPCMode.OthersBuffered, new object[] { i, index, position, rotation });
            Debug.Log("Will spawn at " + spawnList[i].transform.position);
        }

    }

    [RPC]
    public void SetNumberOfSpawns(int numObjects)
    {
        if (numObjects < 0)
        {
            Debug.LogWarning("Invalid number of spawns: " + numObjects);
            return;
        }
        spawnList = new RandomSpawn[numObjects];
    }

    [RPC]
    public void Generate(int spawnListIndex, int spawnsIndex, Vector3 position, Quaternion rotation)
    {
        if (spawnList == null || spawns == null ||
            spawnListIndex < 0 || spawnListIndex >= spawnList.Length ||
            spawnsIndex < 0 || spawnsIndex >= spawns.Length)
        {
            Debug.LogWarning("Invalid spawn indexes: " + spawnListIndex + ", " + spawnsIndex);
            return;
        }
        spawnList[spawnListIndex] = (RandomSpawn)Instantiate(spawns[spawnsIndex],
                position,
                rotation);
    }

    public void Update()
    {
        if (Network.peerType != NetworkPeerType.Client)
        {
            timeToNextSpawn -= Time.deltaTime;
            // Stops once currentSpawn reaches spawnList.Length. A failed CanSpawn leaves the timer
            // at or below zero, so the next frame tries again.
            if (spawnList != null && currentSpawn != spawnList.Length && timeToNextSpawn <= 0.0f)
            {
                var spawnZonesInLevel = (DoNotSpawnOnThis[])FindObjectsOfType(typeof(DoNotSpawnOnThis));
                nextSpawnSpot = spawnList[currentSpawn].transform.position;

                // CanSpawn may choose another spot and store it in nextSpawnSpot, which is the
                // value SpawnHere receives.
                if (CanSpawn(nextSpawnSpot, spawnList[currentSpawn].radius, spawnZonesInLevel, maxSpawnTries))
                {
                    SpawnHere(currentSpawn, nextSpawnSpot);
                    if (Network.peerType == NetworkPeerType.Server)
                        networkView.RPC("SpawnHere", RPCMode.OthersBuffered, new object[] { currentSpawn, nextSpawnSpot });
                    timeToNextSpawn = spawnTime;
                    // The index advances only after a successful spawn, so entries appear in list
                    // order.
                    ++currentSpawn;
                }
            }
            else if (spawnList == null && timeToNextSpawn <= 0.0f)
            {
                Debug.LogWarning("Spawn list not generated");
            }
        }
    }

    [RPC]
    public void SpawnHere(int index, Vector3 position)
    {
        if (spawnList == null || index < 0 || index >= spawnList.Length || spawnList[index] == null)
        {
            Debug.LogWarning("Invalid spawn index: " + index);
            return;
        }
        spawnList[index].transform.position = position;
        Debug.Log("Spawning at " + position);
        spawnList[index].Spawn();
    }

    /// <summary>
    /// Gives up after 11 attempts and returns the origin. This happens only while each new spot
    /// matches an existing entry's exact position.
    /// </summary>
    private Vector3 RandomSpot(int depth = 0)
    {
        if (depth > 10)
        {
            return Vector3.zero;
        }
        // The rectangle's y and height are used along the world z axis, and the spot's y is 0.
        Vector3 randomSpot = new Vector3(Random.Range(spawnArea.x, spawnArea.x + spawnArea.width), 0, Random.Range(spawnArea.y, spawnArea.height + spawnArea.y));

        foreach (RandomSpawn spot in spawnList)
        {
            if ((spot != null) && (randomSpot == spot.transform.position))
            {
                return RandomSpot(depth + 1);
            }
        }
        return randomSpot;
    }

    private Quaternion RandomRot()
    {
        // The int range 1 to 3 gives turns of 90, 180 or 270 degrees.
        return Quaternion.Euler(0, Random.Range(1, 4) * 90, 0);
    }

    /// <summary>
    /// Each rejection retries at a new random spot with one try fewer. Once the tries reach zero
    /// and a blocking object exists, the answer is false. With no such objects, the spot is
    /// accepted at once.
    /// </summary>
    private bool CanSpawn(Vector3 position, float radius, DoNotSpawnOnThis[] objs, int minTries)
    {
        Debug.Log("Trying to spawn at " + position);
        if (minTries == 0 && objs.Length != 0)
        {
            return false;
        }
        foreach (var obj in objs)
        {
            if (!obj.CanSpawnHere(position, radius))
            {
                return CanSpawn(RandomSpot(), radius, objs, minTries - 1);
            }
        }
        nextSpawnSpot = position;
        return true;
    }
}
