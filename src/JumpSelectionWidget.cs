/*
 * A 150 by 60 panel that offers jump levels 1 to 3 as JumpRadioButtons. Start sizes the group and
 * builds the buttons. OnGUI draws them clickable when userEnabled is true, passing a choice to
 * jumpCallback and then storing it, or otherwise as fixed images of _jumpVal.
 */
using System;
using UnityEngine;

[Serializable]
public class JumpSelectionWidget : MonoBehaviour
{
	public GUISkin guiSkin;
	public GUIStyle radioButtonStyle;
	public bool userEnabled;
	
	public Texture2D onTexture;
	public Texture2D overTexture;
	public Texture2D offTexture;
	
	public Font font18;
		// Data-driven callback.
	public JumpCallbackFunction jumpCallback;
	
	Rect _groupRect;
	Rect _jumpLabelRect;
	JumpRadioButton[] _jumpButtons;
	int _width = 150;
	int _height = 60;
	/// <summary>
	/// The level shown as selected until SetJump or a click changes it.
	/// </summary>
	int _jumpVal = 1;
	
	public void Start()
	{
		_groupRect.width = _width;
		_groupRect.height = _height;
		
		BuildJumpButtons();
	}
	
	public void Update()
	{
		
	}
	
	public void SetJump(int jump)
	{
		_jumpVal = jump;
	}
	
	public int GetWidth()
	{
		return _width;
	}
	
	public int GetHeight()
	{
		return _height;
	}
	
	public void SetPos(int xPos, int yPos)
	{
		_groupRect.x = xPos;
		_groupRect.y = yPos;
	}

	public void OnGUI()
	{
		GUI.skin = guiSkin;		
		GUI.BeginGroup(_groupRect);
		
		if (font18)
		{
			GUI.skin.label.font = font18;
		}
				
		int ii = 0;

		if (userEnabled)
		{
			for (ii = 0; ii < 3; ii++)
			{
				JumpRadioButton button = _jumpButtons[ii];
						
				if (button.IfClicked(_jumpVal))
				{
					OnJumpValueChanged(button.jumpValue);
				}
			}
		}
		else
		{
			for (ii = 0; ii < 3; ii++)
			{
				_jumpButtons[ii].Label(_jumpVal);
			}
		}

		
		GUI.EndGroup();
	}
	
	void BuildJumpButtons()
	{
		// The static textures are set only by the first widget to build, so later widgets reuse
		// those whatever their own fields hold.
		if (JumpRadioButton.onTexture == null)
		{
			JumpRadioButton.onTexture = onTexture;
			JumpRadioButton.offTexture = offTexture;
			JumpRadioButton.overTexture = overTexture;
			JumpRadioButton.style = radioButtonStyle;
		}
				
		_jumpButtons = new JumpRadioButton[3];
				
		double xInterval = 50;
		double xStart = 30;
		double yStart = 30;
		double wDimension = 30;
		double xAdj = -20;
		double xTextStart = xStart + xAdj;
		double yAdj = 20;
		double wTextDim = 64;

		Rect textRect = new Rect();
		Rect radioRect = new Rect();

		for (int ii = 0; ii < 3; ii++)
		{
			// Button ii gets value ii + 1, with its number at x = 30 + 50·ii (30, 80, 130) and its
			// 64-pixel image 20 pixels left of that.
			textRect = new Rect((float)(xStart + (ii*xInterval)), (float)yStart, (float)wDimension, (float)wDimension);
			radioRect = new Rect((float)(xTextStart + (ii*xInterval)), (float)yAdj, (float)wTextDim, (float)wTextDim);
			_jumpButtons[ii] = new JumpRadioButton(ii + 1, textRect, radioRect, _groupRect);
		}	
	}
	
	void OnJumpValueChanged(int val)
	{
		if (jumpCallback != null)
		{
			jumpCallback(val);
		}
		
		_jumpVal = val;
	}
}
