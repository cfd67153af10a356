/*
 * Shows elapsed match time in minutes and seconds, rebuilding the text only when the whole second
 * changes.
 */
using UnityEngine;

public class TimeHUD : MonoBehaviour {	
	public GameModerator moderator;	
	public SpriteText	timeText;	
	/// <summary>
	/// Starts at 0, so the text is first written when the match reaches 1 second.
	/// </summary>
	int lastSeconds = 0;
	
	public bool visible {
		get {
			return timeText.renderer.enabled;
		}
		set {
			timeText.renderer.enabled = value;
		}
	}
	
	public Color Color{
		get {return timeText.Color; }
		set {timeText.Color = value; }
	}
	
	void Update() {
		if( moderator != null)
		{
			int seconds = Mathf.FloorToInt(moderator.timeOfMatch);
			if( seconds != lastSeconds)
			{
				timeText.Text = AyUtil.FormatString_SecondsToMinutes(seconds);
				lastSeconds = seconds;
			}
		}
	}
}
