/*
 * Detects swipes by polling subclass hooks each frame, and stays idle until Initialize supplies a
 * callback. While no swipe is in progress, HasSwipeStarted may record a start position inside the
 * bounds. Once one has started, HasSwipeEnded supplies the end position. The displacement is then
 * passed to the callback if it passes the threshold.
 */
using UnityEngine;
using System;

public abstract class SwipeDetector : MonoBehaviour 
{
	Rect bounds;
	Vector2 threshold;
	Action<Vector2> callback;
	
	bool swipeStarted;
	Vector2 initialPosition;
	Vector2 endPosition;
	
    public void Initialize(Rect bounds_, Vector2 threshold_, Action<Vector2> callback_)
    {
		bounds = bounds_;
		callback = callback_;
		threshold = threshold_;
	}
	
	protected abstract bool HasSwipeStarted(Rect bounds, ref Vector2 startPosition);
	
	protected abstract bool HasSwipeEnded(ref Vector2 endPosition);
	
	public SwipeDetector()
	{
		initialPosition = new Vector2(0f, 0f);
		endPosition = new Vector2(0f, 0f);
	}
	
	private void Update()
	{
		if (callback == null) 
		{
			return;
		}
		
		if (swipeStarted) 
		{
			if (HasSwipeEnded(ref endPosition)) 
			{
				Vector2 swipe = endPosition - initialPosition;
				// Both axes must exceed their thresholds; with threshold (20,20), a swipe of
				// (100,5) is dropped.
				if (Mathf.Abs(swipe.x) > threshold.x && Mathf.Abs (swipe.y) > threshold.y) 
				{
					callback(swipe);
				}
				// Reset even for a rejected swipe, so the next frame looks for a fresh start.
				swipeStarted = false;
			}
		} 
		else 
		{
			swipeStarted = HasSwipeStarted(bounds, ref initialPosition);
		}
	}
}
