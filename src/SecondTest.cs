/*
 * Hooks a UIButton, found on this GameObject if unassigned, so that each tap starts a coroutine
 * that logs a test error repeatedly.
 */
using UnityEngine;
using System.Collections;

public class SecondTest : MonoBehaviour {
	public UIButton button;
	public int numberOfEvents = 1000;
	void Start() {
	    if (button == null) {
	      button = GetComponent<UIButton>();
	    }
	    if (button != null) {
	      button.SetInputDelegate(OnMouseInput);
	    }
	}
	
	
	private void OnMouseInput(ref POINTER_INFO ptr) {
	    if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
			LogRepetitiveErrors();
			
	    }
	}
	
	private void LogRepetitiveErrors()
	{
		StartCoroutine(LogRepetitiveErrors_Coroutine());
	}
	
	private IEnumerator LogRepetitiveErrors_Coroutine()
	{
		for(int i = 0; i < 5; i++)
		{
			Debug.LogError("test error");
			// Yielding null spreads the five errors over five consecutive frames instead of
			// logging them all in one.
			yield return null;
		}
	}
}
