/*
 * A 220 by 62 panel titled Colour that holds four colour buttons and the name of the selected
 * skin. Start lays the buttons out once. OnGUI then draws them as clickable buttons, passing a
 * click to colorCallback before storing it, or, when userEnabled is false, as fixed images that
 * show curSkin. SetSkin changes the selection without calling the callback.
 */
using UnityEngine;
using System;

[Serializable]
public class ColorSelectionWidget : MonoBehaviour {
	public int xPosition;
	public int yPosition;
	public GUISkin otherGUI;
	public ColorCallbackFunction colorCallback;
	public Font font24;
	public bool userEnabled;
	
	public Texture2D pinkOffTexture;
	public Texture2D pinkOverTexture;
	public Texture2D pinkOnTexture;
	
	public Texture2D greenOffTexture;
	public Texture2D greenOverTexture;
	public Texture2D greenOnTexture;
	
	public Texture2D yellowOffTexture;
	public Texture2D yellowOverTexture;
	public Texture2D yellowOnTexture;
	
	public Texture2D blueOffTexture;
	public Texture2D blueOverTexture;	
	public Texture2D blueOnTexture;
	
	int colorButtonWidth = 64;
	int	colorButtonHeight = 64;
	Rect groupRect;
	Rect groupLabelRect;
	/// <summary>
	/// Holds one of the BikeSkin names; a value that matches no button leaves all four drawn with
	/// their off texture.
	/// </summary>
	string curSkin = BikeSkin.PINK;
	ColorRadioButton pinkButton;
	ColorRadioButton greenButton;
	ColorRadioButton yellowButton;
	ColorRadioButton blueButton;
	
	ColorRadioButton [] buttons;
	
	// Use this for initialization
	public void Start () {
		int baseY = 28;	
		int divX = 40;
		
		// With divX 40 and 64-wide buttons the row spans 184, so groupX = (220 − 184)/2 − 10 = 8
		// and the buttons start at x 8, 48, 88 and 128, each overlapping the next.
		int allWidth = (3 * divX) + colorButtonWidth;
		float groupX = (GetWidth() - allWidth)/2.0f - 10;
		groupRect = new Rect(0, 0, GetWidth(), GetHeight());
		groupLabelRect = new Rect(0, 0, GetWidth(), GetHeight());

		// Must run before the buttons are built, since each button copies the group's screen
		// position into its hover rectangle.
		SetPos(xPosition, yPosition);
		
		Rect pink = new Rect(groupX, baseY, colorButtonWidth, colorButtonHeight);
		Rect green = new Rect(groupX + divX, baseY, colorButtonWidth, colorButtonHeight);
		Rect yellow = new Rect(groupX + 2*divX, baseY, colorButtonWidth, colorButtonHeight);
		Rect blue = new Rect(groupX + 3*divX, baseY, colorButtonWidth, colorButtonHeight);

		pinkButton = new ColorRadioButton(BikeSkin.PINK, pink, groupRect, "Pink", pinkOffTexture, pinkOverTexture, pinkOnTexture);
		greenButton = new ColorRadioButton(BikeSkin.GREEN, green, groupRect, "Green", greenOffTexture, greenOverTexture, greenOnTexture);
		yellowButton = new ColorRadioButton(BikeSkin.YELLOW, yellow, groupRect, "Yellow", yellowOffTexture, yellowOverTexture, yellowOnTexture);
		blueButton = new ColorRadioButton(BikeSkin.BLUE, blue, groupRect, "Blue", blueOffTexture, blueOverTexture, blueOnTexture);	
		
		buttons = new ColorRadioButton[4];
		buttons[0] = pinkButton;
		buttons[1] = greenButton;
		buttons[2] = yellowButton;
		buttons[3] = blueButton;
	}
	
	public void SetPos(int xPos, int yPos)
	{
		groupRect.x = xPos;
		groupRect.y = yPos;
		xPosition = xPos;
		yPosition = yPos;		
	}
	
	public int GetWidth()
	{
		return 220;
	}
	
	public int GetHeight()
	{
		return 62;
	}
	
	// Update is called once per frame
	public void Update () {
	}
	
	public void SetSkin(string skin)
	{
		curSkin = skin;
	}
	
	// Called for rendering and handling GUI events
	public void OnGUI()
	{
		GUI.skin = otherGUI;
		// An unassigned Unity object tests false, so without font24 the skin keeps its own font.
		if (font24)
		{
			GUI.skin.box.font = font24;
		}
		
		GUI.BeginGroup(groupRect);
		
		if (font24)
		{
			GUI.skin.label.font = font24;
		}
		GUI.Label(groupLabelRect, "Colour");
						
		if (userEnabled)
		{		
			// Every button is drawn on each GUI event, and a reported click is passed on with that
			// button's skin name.
			for (int ii = 0; ii < buttons.Length; ii++)
			{
				ColorRadioButton button = buttons[ii];
				
				if (button.IfClicked(curSkin))
				{
					OnColorClick(button.skin);
				}
			}
		}
		else
		{
			pinkButton.Label(curSkin);
			greenButton.Label(curSkin);
			yellowButton.Label(curSkin);
			blueButton.Label(curSkin);
		}
		
		GUI.EndGroup();
	}
	
	// Internal function that is called when a click is made.
	void OnColorClick(string skin) 
	{
		// The callback runs before curSkin changes, so the assignment after it overrides any
		// SetSkin made during the callback.
		if (colorCallback != null)
		{
			colorCallback(skin);
		}
		
		curSkin = skin;
	}
}
