/*
 * Shows the round as current over total, such as "2/5". Both labels are switched on or off
 * together. The Color getter reads the label's color alone, while the setter tints both labels.
 */
using UnityEngine;

public class RoundHUD : MonoBehaviour {
	public SpriteText	roundLabel;
	public SpriteText 	roundValue;
	
	bool			_enabled = false;
	
	public Color	Color{
		get {return roundLabel.Color; }
		set {roundLabel.Color = value; roundValue.Color = value; }
	}
	
	public bool visible {
		get {
			return _enabled;
		}
		set {
			// Renderers are touched only when the value changes.
			if (value != _enabled)
			{
				roundLabel.renderer.enabled = value;
				roundValue.renderer.enabled = value;
				_enabled = value;
			}
		}
	}
	
	public void SetProgression(LevelProgression progression)
	{
		roundValue.Text = progression.CurrentRoundNumber().ToString() + "/" +
				progression.NumOfRounds().ToString();
	}
}
