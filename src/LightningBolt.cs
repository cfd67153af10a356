using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LightningBolt : MonoBehaviour { public Vector3 target; public void EnableLight(float intensity) { } public void DisableLight() { } }
