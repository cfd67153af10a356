using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StaticAnimator : MonoBehaviour { public bool playing; public float staticTimeRemaining; public void StartStatic(float seconds) { } public void StopStatic() { } }
