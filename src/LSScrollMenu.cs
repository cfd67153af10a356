/*
 * Lays out a horizontal row of items under a pivot and scrolls it one slot at a time, using left
 * and right buttons or horizontal swipes. Initialize puts the arrows at the screen edges and
 * shrinks the items if they don't fit the half width. It then spaces them evenly and adds a swipe
 * detector over the bottom half of the window. ChangeIndex keeps curIndex between minIndex and
 * maxIndex and moves the target pivot x by one spacing per step, which Update eases toward. The
 * centre index is always curIndex plus one.
 */
using UnityEngine;

public class LSScrollMenu : MonoBehaviour {
	private const float pivotOffset = 10;
	private const float speed = 10;
	
	public UIButton leftButton;
	public UIButton rightButton;

	public float buttonEdgeOffset = 2.2f;
	public float itemEdgeOffset = 12.5f;

	/// <summary>
	/// -2 matches neither -1 nor 0, so the first assignment to CanCenterEdgeItems always takes
	/// effect.
	/// </summary>
	private int minIndex = -2;
	public bool CanCenterEdgeItems {
		get { return minIndex == -1; }
		set {
			// True allows one extra step each way so the edge items can reach the centre. With 4
			// items and 3 on screen, the range is -1 to 2 instead of 0 to 1.
			if (CanCenterEdgeItems != value) {
				minIndex = value ? -1 : 0;
				maxIndex = numOfItems - numOfItemsOnScreen + (value ? 1 : 0);
			}
		}
	}

	public Transform pivot;

	public int numOfItems;

	public int numOfItemsOnScreen;
	public bool magnifiyCenterObject;

	private Renderer leftRenderer;
	private Renderer rightRenderer;

	private int curIndex;

	private int maxIndex;

	private float startX;
	
	

	private Vector3 pivotPos;
	
	/// <summary>
	/// Distance between neighbouring items, which is also how far one scroll step moves the pivot.
	/// </summary>
	private float scrollItemSpacing;
	// What Initialize scaled the items by; the centre item's magnification is on top of it.
	private Vector3 shrinkScale = new Vector3(1, 1, 1);

	public bool initializeAtStart = true;
	
	void Start () {
		if (initializeAtStart) {
			Initialize ();
		}

	}



	public GameObject[] otherObjectsToScale;

	public void Initialize () {
		CanCenterEdgeItems = true;


		leftRenderer = leftButton.renderer;
		rightRenderer = rightButton.renderer;
		
		leftButton.SetInputDelegate(LeftButtonInput);
		rightButton.SetInputDelegate(RightButtonInput);
		

		pivotPos = pivot.localPosition;
		
		var ezgui = AySingleton<AyEZGUI>.instance;

		ezgui.PositionEdgeItem(leftButton.transform, AyEZGUI.Side.LEFT, buttonEdgeOffset);
		ezgui.PositionEdgeItem(rightButton.transform, AyEZGUI.Side.RIGHT, buttonEdgeOffset);
		
		float widthNeeded = itemEdgeOffset * numOfItemsOnScreen;
		float availableScreenWidth = ezgui.GetScreenHalfWidth();


		// Example: 3 items at 12.5 need 37.5. With half width 30, the scale is 0.8, spacing is 20
		// and edge offset 10. With half width 50, the scale stays 1 and spacing is 37.5. An exact
		// fit takes the second branch at scale 1.
		float shrinkSizeIfScrollItemsDontFitMultiplier = widthNeeded > availableScreenWidth ? availableScreenWidth / widthNeeded : 1;
		shrinkScale = new Vector3 (shrinkSizeIfScrollItemsDontFitMultiplier, shrinkSizeIfScrollItemsDontFitMultiplier ,shrinkSizeIfScrollItemsDontFitMultiplier);
		if (widthNeeded < availableScreenWidth) {
			var accWidth = availableScreenWidth - itemEdgeOffset;
			// The first and last visible items sit itemEdgeOffset in from each edge, which needs
			// numOfItemsOnScreen above 1.
			scrollItemSpacing = accWidth * 2 / (numOfItemsOnScreen - 1);
		} else {
			scrollItemSpacing = availableScreenWidth * 2 / numOfItemsOnScreen;
			// When the items are too wide, they fill the width evenly, and the edge offset becomes
			// half a spacing so they stay centred.
			itemEdgeOffset = scrollItemSpacing / 2;
		}

		// Every item is placed left to right in hierarchy order, starting at the left edge; those
		// past the visible count sit off screen to the right.
		var items = pivot.GetComponentsInChildren<LSScrollMenuItem>();
		float curX = itemEdgeOffset - availableScreenWidth;
		foreach (var item in items) {
			var itemTransform = item.transform;
			var pos = itemTransform.localPosition;
			pos.x = curX;
			itemTransform.localPosition = pos;
			
			var scale = itemTransform.localScale;
			scale.Scale(shrinkScale);
			itemTransform.localScale = scale;
			curX += scrollItemSpacing;
		}

		foreach (var obj in otherObjectsToScale) {
			var objTransform = obj.transform;
			var scale = objTransform.localScale;
			scale.Scale(shrinkScale);
			objTransform.localScale = scale;
		}




		var swiper = gameObject.AddComponent<SwipeDetectorTouch>();

		var buttonArea = AySingleton<AyEZGUI>.instance.BuildRelativeScreenRect(0, 0, 1, .5f);

		swiper.Initialize(buttonArea, new Vector2(100, 0), OnSwipe);

		// leftRenderer is now set, so ChangeIndex(0) sets arrow visibility and magnifies the
		// starting centre item.
		OnEnable ();
		
	}


	public void SetCenterIndex (int centerIndex) {
		// Turns a centre index into the leftmost slot and moves by the difference, e.g. centre 2
		// from curIndex 0 calls ChangeIndex(1). A target out of range is ignored, not clamped.
		var newCurIndex = centerIndex - 1;
		ChangeIndex(newCurIndex - curIndex);
	}

	public int GetCenterIndex() {
		return curIndex + 1;
	}

	void OnSwipe (Vector2 swipeDir) {
		// A rightward swipe moves back toward earlier items, and a leftward swipe moves forward.
		if (swipeDir.x > 0 && curIndex > minIndex) {
			ChangeIndex(-1);
		} else if (swipeDir.x < 0 && curIndex < maxIndex) {
				ChangeIndex(1);
			} 
		} 
	
	
	void Update () {
		pivot.localPosition = Vector3.Lerp(pivot.localPosition, pivotPos, Time.deltaTime * speed);
	}
	
	void OnEnable () {
		// Before Initialize the renderers are unset, so enabling the menu then does nothing.
		if (leftRenderer != null) {
			ChangeIndex(0);

		}
		
	}
	
	void LeftButtonInput(ref POINTER_INFO ptr) {
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP && curIndex > minIndex) {
			ChangeIndex(-1);
		}
	}
	void RightButtonInput(ref POINTER_INFO ptr) {
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP && curIndex < maxIndex) {
			ChangeIndex(1);
		}
	}

	
	void ChangeIndex (int change) {
		var newIndex = curIndex + change;
		if (newIndex < minIndex || newIndex > maxIndex) {
			return;
		}
		
		// Returns the outgoing centre child to the shrink scale. GetChild uses the pivot's child
		// order, which must match the order of the items.
		if (magnifiyCenterObject) {
			var centerIndex = GetCenterIndex();
			var centerTransform = pivot.transform.GetChild(centerIndex);
			centerTransform.localScale = shrinkScale;
			
		}
		
		// One step forward moves the pivot one spacing left; with spacing 20, change 1 lowers
		// pivotPos.x by 20.
		pivotPos.x += change * scrollItemSpacing * -1;
		
		curIndex += change;
		
		leftRenderer.enabled = curIndex > minIndex;
		rightRenderer.enabled = curIndex < maxIndex;
		
		if (magnifiyCenterObject) {
			var centerIndex = GetCenterIndex();
			var centerTransform = pivot.transform.GetChild(centerIndex);

			// The centre item gets 1.25 times the shrink scale in x and y, while z stays at the
			// shrink scale.
			var scale = new Vector3 (1.25f, 1.25f, 1);
			scale.Scale(shrinkScale);
			centerTransform.localScale = scale;
		}
	}
}
