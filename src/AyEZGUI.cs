using UnityEngine;

using AyLib;

/// <summary>
/// Screen metrics for EZ GUI layout in local units, based on a fixed screenHeight set in the
/// inspector.
/// </summary>
public class AyEZGUI : AySingleton<AyEZGUI>
{
	public float screenHeight;

	private float screenWidth;
	private Vector2 screenDim;

	protected override void SingletonAwake ()
	{
		screenDim = AyUtil.BuildPercentageScreenDimension();
		// Width is scaled by the aspect ratio. For example, a height of 10 on a 16:9 screen gives
		// about 17.8, and GetScreenHalfWidth returns this value.
		screenWidth = screenDim.x * screenHeight / screenDim.y;
	}

	#region Interface
	public enum Side
	{
		LEFT = 0, RIGHT = 1
	}

	public float GetScreenHalfWidth ()
	{
		return screenWidth;
	}

	public void PositionEdgeItem (Transform trans, Side theSide, float offset)
	{
		Vector3 pos = trans.localPosition;
		float side = theSide == Side.LEFT ? -1 : 1;
		// Places the item offset units inside the left or right edge. For example, a width of 17.8
		// with an offset of 2.2 gives x of plus or minus 15.6.
		pos.x = side * (screenWidth - offset);
		trans.localPosition = pos;
	}

	public float CalculateXPos (Side side, float offset)
	{
		float sideMultiplier = side == Side.LEFT ? -1 : 1;
		return sideMultiplier * (screenWidth - offset);
	}

	/// <summary>
	/// Takes fractions from 0 to 1 of the game window's current size and returns a rectangle in
	/// pixels.
	/// </summary>
	public Rect BuildRelativeScreenRect (float bottomLeftX, float bottomLeftY, float topRightX, float topRightY)
	{
		// Not Screen.currentResolution: that is the desktop's when the game runs in a window.
		float width = (topRightX - bottomLeftX) * Screen.width;
		float height = (topRightY - bottomLeftY) * Screen.height;

		return new Rect (bottomLeftX * Screen.width, bottomLeftY * Screen.height, width, height);
	}
	#endregion
}
