/*
 * One row of the lobby list: a name label 150 wide, followed by a colour widget and a jump widget
 * side by side. The row keeps the slot's NetworkPlayerInfo and pushes its values into the widgets.
 * It turns local widget changes into RPCs on its own NetworkView, and the matching RPC handlers
 * apply changes from other machines. The widgets accept clicks only after DeclareLocalOwnership.
 */
using UnityEngine;
using System;

[Serializable]
public class OnlineLobbyPlayerListItem : MonoBehaviour
{
	public GUISkin guiSkin;
	public ColorSelectionWidget colorWidget;
	public JumpSelectionWidget jumpWidget;
	
	public int xPosition;
	public int yPosition;
	
	NetworkPlayerInfo info;
	int listItemHeight = 60;
	int nameLabelWidth = 150;	
	Rect nameLabelRectangle;
	NetworkView _networkView;
	
	public void DeclareLocalOwnership()
	{
		colorWidget.userEnabled = true;
		jumpWidget.userEnabled = true;
	}
	
	public void SetPlayer(NetworkPlayerInfo info_)
	{
		info = info_;
		UpdateValues();
	}
	
	public NetworkPlayerInfo GetPlayer()
	{
		return info;
	}
	
	public void ClearPlayer()
	{
		// Only the info is dropped; the widgets keep the last colour and jump, and the name shows
		// as bot.
		info = null;
	}
	
	public void SetPlayerString(string encodedString)
	{
		// Decodes into the existing info, so callers check HasPlayer first.
		info.Decode(encodedString);
		UpdateValues();
	}
	
	public bool HasPlayer()
	{
		return info != null;
	}
	
	void UpdateValues()
	{
		colorWidget.SetSkin(info.bikeColor);
		jumpWidget.SetJump(info.jumpSpeed);
	}
	
	public void Start()
	{
		if (colorWidget == null)
		{
			colorWidget = (ColorSelectionWidget)GetComponent(typeof(ColorSelectionWidget));			
		}
		
		if (jumpWidget == null)
		{
			jumpWidget = (JumpSelectionWidget)GetComponent(typeof(JumpSelectionWidget));			
		}
		
		colorWidget.colorCallback = new ColorCallbackFunction(OnColorChange);
		jumpWidget.jumpCallback = new JumpCallbackFunction(OnJumpChange);

		nameLabelRectangle = new Rect(xPosition, yPosition, nameLabelWidth, listItemHeight);
		_networkView = GetComponent<NetworkView>();
		
		// SetPos reads nameLabelRectangle.width, which is zero before the line above, so this call
		// repeats any earlier SetPos with the stored position and places the widgets after the
		// 150-wide label.
		SetPos(xPosition, yPosition);
	}
	
	public void SetPos(int xPos, int yPos)
	{
		if (colorWidget != null)
		{
			// Centres the colour widget in the row: (60 − 62)/2.0 = −1, so it sits one pixel above
			// yPos; the jump widget then starts at xPos + 150 + 220 = xPos + 370.
			float colorYPos = yPos + ((listItemHeight - colorWidget.GetHeight())/2.0f);
			colorWidget.SetPos((int)(xPos + nameLabelRectangle.width), (int)colorYPos);
		}
		
		if (jumpWidget != null)
		{
			jumpWidget.SetPos((int)(xPos + nameLabelRectangle.width + colorWidget.GetWidth()), yPos);
		}
		
		nameLabelRectangle.x = xPos;
		nameLabelRectangle.y = yPos;
		xPosition = xPos;
		yPosition = yPos;
	}
	
	public int GetWidth()
	{
		return nameLabelWidth + colorWidget.GetWidth() + jumpWidget.GetWidth();
	}
	
	public int GetHeight()
	{
		return listItemHeight;
	}

	public void OnGUI()
	{
		GUI.skin = guiSkin;		
		string name = (info == null) ? "bot" : info.playerName;
		GUI.Label(nameLabelRectangle, name);
	}
	
	[RPC]
	public void UpdateColor(string newColor)
	{
		// The widget is updated even when there is no player info, so it still follows remote
		// changes.
		if (info != null)
			info.bikeColor = newColor;
		colorWidget.SetSkin(newColor);
	}
	
	[RPC]
	public void UpdateJump(int newJump)
	{
		if (info != null)
			info.jumpSpeed = newJump;
		jumpWidget.SetJump(newJump);
	}
	
	void OnColorChange(string newColor)
	{
		// Update the local.
		if (info != null)
		{
			info.bikeColor = newColor;
		}
		
		// Update all other versions of this object on the network.
		_networkView.RPC("UpdateColor", RPCMode.Others, newColor);
	}
	
	void OnJumpChange(int newJump)
	{
		// Update the local.
		if (info != null)
		{
			info.jumpSpeed = newJump;
		}
		
		// Update all other versions of this object on the network.
		_networkView.RPC("UpdateJump", RPCMode.Others, newJump);
	}
}
