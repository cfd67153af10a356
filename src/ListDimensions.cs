/*
 * Centres equal-height rows across the screen and fits four of them, centred vertically, into the
 * heightLeft pixels below headerY, using the given item's size.
 */
using UnityEngine;
using System;

[Serializable]
public class ListDimensions
{
	public int startX;
	public int startY;
	public int intervalY;
	
	public ListDimensions(ListItem item, int headerY, int heightLeft)
	{
		int widthOfList = item.script.GetWidth();
		int heightOfList = item.script.GetHeight();
		
		startX = (Screen.width - widthOfList)/2;
		startY = headerY + ((heightLeft - (heightOfList * 4))/2);
		intervalY = heightOfList;
	}
}
