/*
 * Draws one colour choice as an image button inside a group. The image is the on texture when its
 * skin is the current one, the over texture while hovered, and the off texture otherwise;
 * IfClicked reports a click, and Label draws the same image without hover or clicks.
 */
using System;
using UnityEngine;

[Serializable]
public class ColorRadioButton
{
	public string skin { get { return skinType; } }
	
	Texture2D offTexture;
	Texture2D overTexture;
	Texture2D onTexture;
	Rect rect;
	Rect hitTestRect;
	string skinType;
	string tooltip;
	[NonSerialized]
	static GUIStyle style = new GUIStyle();

	public ColorRadioButton(string skin, Rect localRect_, Rect parentRect_, string tooltip_, Texture2D offTexture_, Texture2D overTexture_, Texture2D onTexture_)
	{
		skinType = skin;
		rect = localRect_;
		tooltip = tooltip_;
		offTexture = offTexture_;
		overTexture = overTexture_;
		onTexture = onTexture_;
		
		// Hover is tested in GUI space, against Input.mousePosition with its upward y turned down.
		hitTestRect = new Rect(parentRect_.x + localRect_.x, parentRect_.y + localRect_.y, localRect_.width, localRect_.height);
	}
	
	public bool IfClicked(string curSkin)
	{
		Texture2D current = null;
		if (curSkin == skinType)
		{
			current = onTexture;
		}
		else if (hitTestRect.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y)))
		{
			current = overTexture;
		}
		else
		{
			current = offTexture;
		}
			
		return GUI.Button(rect, new GUIContent(current, tooltip), style);
	}
	
	public void Label(string curSkin)
	{
		Texture2D current = null;
		if (curSkin == skinType)
		{
			current = onTexture;
		}
		else
		{
			current = offTexture;
		}

		GUI.Label(rect, new GUIContent(current, tooltip), style);
	}
}
