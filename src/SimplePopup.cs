/*
 * Wraps PopUpBase with public Show and Hide methods, and hides the popup when the optional
 * minimize button is tapped.
 */
using UnityEngine;

public class SimplePopup : PopUpBase {

	public UIButton minimizeButton;


	public void Show () {
		BaseShow();
	}

	public void Hide () {
		BaseHide();
	}

	public override void Start () {
		base.Start ();
		if (minimizeButton != null)  {
			minimizeButton.SetInputDelegate(MinimizeInput);
		}
	}

	void MinimizeInput (ref POINTER_INFO ptr) {
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
			BaseHide ();
		}
	}
}
