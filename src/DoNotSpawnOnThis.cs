using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DoNotSpawnOnThis : MonoBehaviour { public bool CanSpawnHere(Vector3 position, float radius) { return true; } }
