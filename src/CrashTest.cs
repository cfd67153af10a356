/*
 * Hooks a UIButton, found on this GameObject if unassigned, so that each tap calls ToString on
 * null and throws a NullReferenceException.
 */
using UnityEngine;

public class CrashTest : MonoBehaviour {
	public UIButton button;
	
	void Start() {
	    if (button == null) {
	      button = GetComponent<UIButton>();
	    }
	    if (button != null) {
	      button.SetInputDelegate(OnButtonInput);
	    }
	}
	
	
	private void OnButtonInput(ref POINTER_INFO ptr) {
	    if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
	       GameObject go = null;
			go.ToString();
			
	    }
	}
}
