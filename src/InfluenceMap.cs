using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InfluenceMap : MonoBehaviour { public float GetCost(Vector2 positionXZ, Vector3 direction) { return 0f; } public void IncrementWeight(Vector2 positionXZ, float amount) { } }
