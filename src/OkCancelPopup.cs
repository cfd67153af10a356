/*
 * Shows a two-button confirmation popup whose texts and callbacks come from the Settings passed to
 * Popup. Either button hides the popup first and then runs its own callback if one is set.
 */
using UnityEngine;

public class OkCancelPopup : PopUpBase {

	/// <summary>
	/// The defaults give a Yes/No purchase confirmation. A null callback means that button only
	/// closes the popup.
	/// </summary>
	public class Settings {
		public string mainMessage = "Confirm Purchase";

		public string okMessage = "Yes";
		public string cancelMessage = "No";
		public System.Action okCallback;
		public System.Action cancelCallback;
	};

	/// <summary>
	/// The settings of the popup on show; each button reads its callback from here at tap time.
	/// </summary>
	private Settings curSettings =null;

	public SpriteText okText;
	public SpriteText cancelText;
	public SpriteText messageText;

	public UIButton okButton;

	public UIButton cancelButton;

	public void Popup (Settings newSettings) {
		curSettings = newSettings;
		okText.Text = curSettings.okMessage;
		cancelText.Text = curSettings.cancelMessage;
		messageText.Text = curSettings.mainMessage;
		BaseShow();


	}

	public override void Start () {
		base.Start ();
		okButton.SetInputDelegate(OnOkInput);
		cancelButton.SetInputDelegate(OnCancelInput);
	}

	void OnCancelInput (ref POINTER_INFO ptr) {
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
			BaseHide ();
			if (curSettings.cancelCallback != null) {
				curSettings.cancelCallback();
			}
		}
	}

	void OnOkInput (ref POINTER_INFO ptr) {
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
			BaseHide ();
			if (curSettings.okCallback != null) {
				curSettings.okCallback();
			}
		}
	}
}
