/*
 * Marks a spawn location in the editor by drawing a green wire cube at its position.
 */
using UnityEngine;

[System.Serializable]
public class SpawnPoint : MonoBehaviour
{

	public void OnDrawGizmos()
	{
		Gizmos.color = Color.green;
		Gizmos.DrawWireCube(transform.position, new Vector3(1, 1, 1));
	}

	public void Main()
	{
	}
}
