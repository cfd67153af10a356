/*
 * Wraps a UIButton whose label, active state and tap callback all come from one Settings value.
 * Assigning settings updates the label and the activator together, and a tap runs the stored
 * callback if one is set.
 */
using UnityEngine;

public class LSButton : MonoBehaviour {

	public struct Settings {
		public string message;
		public System.Action callback;
		public bool active;
	};

	public UIButton mainButton;

	public SpriteText label;

	AyUtil.Activator activator;

	/// <summary>
	/// The default struct has no callback, so taps do nothing until settings are assigned.
	/// </summary>
	Settings _settings;

	public Settings settings {
		get {
			return _settings;
		}
		
		set {
			_settings = value;
			// A null or empty message shows a single space.
			label.Text = string.IsNullOrEmpty(_settings.message) ? " " : _settings.message;
			activator.active = _settings.active;
		}
	}

	void Start () {


		if (mainButton == null) {
			mainButton = GetComponent<UIButton>();

		}
		mainButton.SetInputDelegate(OnButtonInput);
		if (label == null) {

			Debug.Log("label not set");
			label = GetComponentInChildren<SpriteText>();
		}
		
		activator = new AyUtil.Activator(gameObject);
	}

	void OnButtonInput (ref POINTER_INFO ptr) {
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
			if (_settings.callback != null) {
				_settings.callback();
			}
		}
	}
}
