/*
 * A numbered radio choice for one jump level. Each call draws the number and then an on, over or
 * off image beside it; IfClicked returns the button's click, and Label draws without hover or
 * clicks.
 */
using UnityEngine;
using System;

[Serializable]
public class JumpRadioButton
{
	/// <summary>
	/// Textures and style are static, so every instance shares them; JumpSelectionWidget fills them
	/// in.
	/// </summary>
	[NonSerialized]
	public static Texture2D onTexture;
	[NonSerialized]
	public static Texture2D overTexture;
	[NonSerialized]
	public static Texture2D offTexture;
	[NonSerialized]
	public static GUIStyle style;

	Rect _textRect;
	Rect _radioRect;
	Rect _hitRect;
	int _jumpValue;
	string _tooltipText;

	public JumpRadioButton(int jumpVal, Rect localTextRect_, Rect localRadioRect, Rect parentRect_)
	{
		_jumpValue = jumpVal;
		_textRect = localTextRect_;
		_radioRect = localRadioRect;
		_tooltipText = jumpVal.ToString();
			
		// The hit box runs from the text rect's left edge to the radio rect's right edge; with the
		// widget's layout (text at x 30, radio at x 10 and 64 wide) that is 10 − 30 + 64 = 44
		// wide.
		int hitboxW = (int)(_radioRect.x - _textRect.x + _radioRect.width);
		int hitboxH = (int)(_radioRect.height);
		_hitRect = new Rect(parentRect_.x + _textRect.x, parentRect_.y + _textRect.y, hitboxW, hitboxH);
	}

	public int jumpValue
	{
		get { return _jumpValue; }
	}

	public bool IfClicked(int curValue)
	{
		DrawNumber();
				
		Texture2D current = null;
		if (curValue == _jumpValue)
		{
			current = onTexture;
		}
		// The mouse's y runs up from the bottom, the GUI rect's down from the top.
		else if (_hitRect.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y)))
		{
			current = overTexture;
		}
		else
		{
			current = offTexture;
		}
				
		return GUI.Button(_radioRect, new GUIContent(current, _tooltipText), style);
	}
	
	public void Label(int curValue)
	{
		DrawNumber();
		
		Texture2D current = null;
		if (curValue == _jumpValue)
		{
			current = onTexture;
		}
		else
		{
			current = offTexture;
		}
		
		GUI.Label(_radioRect, new GUIContent(current, _tooltipText), style);
	}
	
	void DrawNumber()
	{
		GUI.Label(_textRect, _jumpValue.ToString());
	}
}
