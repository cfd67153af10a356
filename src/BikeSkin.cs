/*
 * Maps a skin index to one of four colour names, the strings the selection widgets compare: 0, 1
 * and 2 give pink, green and yellow, and any other index, negatives included, gives blue.
 */
using UnityEngine;
using System;

[Serializable]
public class BikeSkin {

	[NonSerialized]
	public static string PINK = "Pink";
	[NonSerialized]
	public static string GREEN = "Green";
	[NonSerialized]
	public static string YELLOW = "Yellow";
	[NonSerialized]
	public static string BLUE = "Blue";
	
	public static string IndexToString(int index)
	{
        if (index == 0)
        {
            return PINK;
        }
        else if (index == 1)
        {
            return GREEN;
        }
        else if (index == 2)
        {
            return YELLOW;
        }
        return BLUE;
	}
}
