using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Beacon : MonoBehaviour { public bool attractsAI, repelsAI; public float minAttractDistance, maxAttractDistance, startRepelDistance; }
