using UnityEngine;

public class Pulse : MonoBehaviour {
	
	public UIButton button;
	
	//time within a pulse
	public float pulsePeriod = 1.5f;
	float increment;
	
	Color buttonColor;
	
	// Use this for initialization
	void Start () {
		if(button == null)
			button = GetComponent<UIButton>();
		
		// Alpha covers 0 to 1 and back within one period, so it moves 2 per period; 1.5 seconds
		// gives about 1.33 per second.
		increment = (2 / pulsePeriod);
		
		if(button != null)
		{
			buttonColor = button.Color;
			buttonColor.a = 0;
			button.Color = buttonColor;
		} else {
			// Update would use the button every frame, so the script turns itself off without one.
			enabled = false;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		buttonColor.a += (increment * Time.deltaTime);
		button.Color = buttonColor;
		
		// The sign flips once alpha passes either bound, so alpha can overshoot 0 or 1 by one
		// frame's step.
		if(((increment > 0) && (buttonColor.a >= 1)) ||
			((increment < 0) && (buttonColor.a <= 0)))
		{
			increment *= -1;
		}
	}
}
