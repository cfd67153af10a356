/*
 * Lays out three stacked, left-aligned text rows, titleRect, yourWinsRect and aiWinsRect, each 200
 * by 20, below a position set through SetPos, and keeps the game mode passed in.
 */
using UnityEngine;

public class LevelProgressHUD : IHUDComponent
{
	const float textWidth = 200;

	Rect titleRect;
	Rect yourWinsRect;
	Rect aiWinsRect;
	
	TelvetroGameMode telvetroMode; 
	GUIStyle labelStyle;
	
	public LevelProgressHUD(TelvetroGameMode theTelvetro)
	{
		float textHeight = 20;
		titleRect = new Rect(0, 0, textWidth, textHeight);
		yourWinsRect = new Rect(0, titleRect.height, textWidth, textHeight);
		aiWinsRect = new Rect(0, yourWinsRect.y + yourWinsRect.height, textWidth, textHeight);
		
		telvetroMode = theTelvetro;
	
		labelStyle = new GUIStyle();
		labelStyle.alignment = TextAnchor.MiddleLeft;
		// Color takes components in 0 to 1.
		labelStyle.normal.textColor = new Color(254 / 255f, 0, 145 / 255f);
		
		SetPos(30, 10);
	}
	
	public int GetWidth()
	{
		return (int)textWidth;
	}
	
	public int GetHeight()
	{
		// Measured from the screen origin, not from the top row: after SetPos(30, 10) this gives
		// 10 + 20 + 20 + 20 = 70.
		return (int)(aiWinsRect.y + aiWinsRect.height);
	}
	
	public void SetPos(int x, int y)
	{ 
		titleRect.x = x;
		titleRect.y = y;
		
		yourWinsRect.x = x;
		yourWinsRect.y = titleRect.y + titleRect.height;
		
		aiWinsRect.x = x;
		aiWinsRect.y = yourWinsRect.y + yourWinsRect.height;
	}
	
	public void OnGUI()
	{
	}
}
