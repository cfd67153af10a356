/*
 * Mouse version of the swipe hooks: pressing the left button records the start from
 * Input.mousePosition, and releasing it records the end.
 */
using UnityEngine;

public class SwipeDetectorMouse : SwipeDetector
{
	protected override bool HasSwipeStarted(Rect bounds, ref Vector2 startPoint)
	{
		bool swipeStarted = false;
		if (Input.GetMouseButtonDown(0))
		{
			startPoint = Input.mousePosition;
			swipeStarted = true;
		}
		return swipeStarted;
	}
	
	protected override bool HasSwipeEnded(ref Vector2 endPosition)
	{
		bool swipeEnded = false;
		if (Input.GetMouseButtonUp(0))
		{
			// Only x and y are copied, because mousePosition is a Vector3 and the end is a
			// Vector2.
			endPosition.Set(Input.mousePosition.x, Input.mousePosition.y);
			swipeEnded = true;
		}
		return swipeEnded;
	}
}
