using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FilmstripAnimator : MonoBehaviour { public Material targetMaterial; }
