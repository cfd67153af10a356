using UnityEngine;

namespace Host
{
	// The GAME panel's children: results panels, controls, HUD texts.
	public static class GameHud
	{
		public static void Build(Transform gamePanel)
		{
		}
	}
}
