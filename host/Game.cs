using System.Linq;
using System.Text;
using UnityEngine;

namespace Host
{
	// Starts the game in the scene the engine would load first and drives its EZ GUI controls.
	public static class Game
	{
		public static void Start(bool online)
		{
			Scenes.Register();
			Application.LoadLevel(online ? Scenes.OnlineMenu : 0);
			Engine.Step();
			Engine.Run(0.5f);
		}

		static GameObject FindActive(string name)
		{
			GameObject go = GameObject.Find(name);
			if (go == null) Debug.Log("no active object named " + name);
			return go;
		}

		public static void Send(string name, POINTER_INFO.INPUT_EVENT evt)
		{
			GameObject go = FindActive(name);
			if (go == null) return;
			UIButton button = go.GetComponent<UIButton>();
			UIRadioBtn radio = go.GetComponent<UIRadioBtn>();
			if (button != null) button.SimulateInput(evt);
			else if (radio != null) radio.SimulateInput(evt);
			else Debug.Log(name + " is not a button");
		}

		// PRESS, then RELEASE and TAP, as a finger does; then the game runs on for a moment.
		public static void Tap(string name)
		{
			Send(name, POINTER_INFO.INPUT_EVENT.PRESS);
			Send(name, POINTER_INFO.INPUT_EVENT.RELEASE);
			Send(name, POINTER_INFO.INPUT_EVENT.TAP);
			Engine.Run(0.5f);
		}

		public static string Show()
		{
			var text = new StringBuilder();
			return text.ToString();
		}
	}
}
