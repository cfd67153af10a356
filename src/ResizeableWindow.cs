/*
 * Stretches this object's x scale so the window button spans screenWidthPercentage of the full
 * screen width. For example, half width 30 at 0.8 gives a span of 48 units.
 */
using UnityEngine;

using AyLib;

public class ResizeableWindow : MonoBehaviour {
	public UIButton buttonWindow;

	public float screenWidthPercentage = 0.8f;

	public void Start () {
		var width = AySingleton<AyEZGUI>.instance.GetScreenHalfWidth() * 2 * screenWidthPercentage;
		var trans = transform;
		var buttonWidth = buttonWindow.width * trans.localScale.x;
		var newScaleX = width / buttonWidth;
		var oldScale = trans.localScale;
		oldScale.x *= newScaleX;
		trans.localScale = oldScale;
	}



}
