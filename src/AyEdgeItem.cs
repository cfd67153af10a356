/*
 * Moves this object's x to a screen edge once, at start.
 */
using UnityEngine;

using AyLib;

public class AyEdgeItem : MonoBehaviour
{
	public AyEZGUI.Side side;

	public float offset;

	void Start ()
	{
		AySingleton<AyEZGUI>.instance.PositionEdgeItem(transform, side, offset);
	}

}
