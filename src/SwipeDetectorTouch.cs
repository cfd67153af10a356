/*
 * Touch version of the swipe hooks: a swipe starts on the first touch that begins inside the
 * bounds and ends on the first touch in the Ended phase.
 */
using UnityEngine;


[System.Serializable]
public class SwipeDetectorTouch : SwipeDetector {
	
    public float swipeThreshold = 20f;

    private bool swipeStarted = false;
    private Vector2 initialPosition = Vector2.zero;
    
	protected override bool HasSwipeStarted(Rect bounds, ref Vector2 startPoint) 
	{
		foreach (Touch touch in Input.touches) 
		{
			if (bounds.Contains(touch.position) && touch.phase == TouchPhase.Began) 
			{
				startPoint = touch.position;
				return true;
			}
		}
		return false;
	}
	
	protected override bool HasSwipeEnded(ref Vector2 endPosition) 
	{
		foreach (Touch touch in Input.touches) 
		{
			// Any ending touch counts, not only the finger that started, so with several fingers
			// down the end position may come from another touch.
			if (touch.phase == TouchPhase.Ended) 
			{
				endPosition = touch.position;
				return true;
			}
		}
		return false;
	}
}
