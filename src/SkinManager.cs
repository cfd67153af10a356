/*
 * Declares a callback delegate type that receives a skin string.
 */
using UnityEngine;

public delegate void ColorCallbackFunction(string skin);
