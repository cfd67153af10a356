/*
 * Marks the objects under a scroll menu's pivot that Initialize lays out as items.
 */
using UnityEngine;

public class LSScrollMenuItem : MonoBehaviour {

}
