using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraEffects : MonoBehaviour { public bool starStreaks; public int numStars; public void SetFOV(float speed) { } }
