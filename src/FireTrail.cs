using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FireTrail : MonoBehaviour { public void BeginTrail(BikeScript bike, float length, Color color, bool burst) { } }
