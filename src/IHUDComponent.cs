/*
 * Contract for HUD elements placed by integer coordinates and drawn through OnGUI.
 */
using UnityEngine;

public interface IHUDComponent
{
	void SetPos(int x, int y);
	
	void OnGUI();
}
