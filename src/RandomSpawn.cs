/*
 * Creates a hidden, inactive copy of its prefab at its own position plus offset during Start.
 * Spawn shows it later by enabling its renderers and colliders and reactivating it.
 * RandomSpawnZone reads radius for its spacing check.
 */
using UnityEngine;

[System.Serializable]
public class RandomSpawn : MonoBehaviour
{
    public GameObject prefab;
    public float radius;
    public Vector3 offset;

    private GameObject obj;

    public void Start()
    {
        Debug.Log("Spawning " + prefab.name);
        Vector3 position = this.gameObject.transform.position + offset;
        obj = (GameObject)Instantiate(prefab, position, this.gameObject.transform.rotation);
        var renderers = obj.GetComponentsInChildren(typeof(Renderer));
        foreach (Renderer r in renderers)
        {
            r.enabled = false;
        }

        var colliders = obj.GetComponentsInChildren(typeof(Collider));
        foreach (Collider c in colliders)
        {
            c.enabled = false;
        }

        // Deactivates the whole hierarchy, as well as disabling renderers and colliders, until
        // Spawn runs.
        obj.SetActiveRecursively(false);
    }

    public void Spawn()
    {
        // Passing true includes inactive children, which is needed because Start deactivated them.
        var renderers = obj.GetComponentsInChildren(typeof(Renderer), true);
        foreach (Renderer r in renderers)
        {
            r.enabled = true;
        }

        var colliders = obj.GetComponentsInChildren(typeof(Collider), true);
        foreach (Collider c in colliders)
        {
            c.enabled = true;
        }

        obj.SetActiveRecursively(true);
    }

    public void Main()
    {
    }
}
