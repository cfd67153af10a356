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
			Application.LoadLevel(online ? Constants.OnlineMenu : Constants.MenuScene);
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
			if (!Shown(go.transform))
			{
				Debug.Log(name + " is not on screen");
				return;
			}
			UIControl control = go.GetComponent<UIControl>();
			if (control != null) control.SimulateInput(evt);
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

		// The current panel (and results panel), the texts a player can see, the online screens' GUI and listed games, the
		// bits balance.
		public static string Show()
		{
			var text = new StringBuilder();
			var master = Object.FindObjectOfType(typeof(MasterPanelManager)) as MasterPanelManager;
			MasterPanelManager.Panel panel = master == null ? MasterPanelManager.Panel.NONE : master.GetPanel();
			text.Append("panel: " + panel);
			var results = Object.FindObjectOfType(typeof(ResultsScreenPanelManager)) as ResultsScreenPanelManager;
			if (panel == MasterPanelManager.Panel.GAME && results != null && results.GetPanel() != ResultsScreenPanelManager.Panel.NONE)
				text.Append(" / " + results.GetPanel());
			text.AppendLine();
			var texts = Object.FindObjectsOfType(typeof(SpriteText)).Cast<SpriteText>().Where(Visible).Select(t => t.Text.Replace("\n", " "));
			text.AppendLine("texts: " + string.Join(" | ", texts));
			string[] gui = Engine.DrawnGUI();
			if (gui.Length > 0) text.AppendLine("gui: " + string.Join(" | ", gui));
			MasterServer.RequestHostList(Constants.OnlineGameTypeName);
			HostData[] games = MasterServer.PollHostList();
			if (games.Length > 0) text.AppendLine("listed: " + string.Join(" | ", games.Select(g => g.gameName + " [" + g.connectedPlayers + " / " + g.playerLimit + "]")));
			LSApplication app = AySingleton<LSApplication>.instance;
			if (app != null) text.Append("bits: " + app.purchases.bits.val);
			return text.ToString();
		}

		// Shown: a non-empty text with its renderer on, on an active object whose parents are active and not scaled to nothing.
		static bool Visible(SpriteText t)
		{
			return !string.IsNullOrEmpty(t.Text) && t.renderer != null && t.renderer.enabled && Shown(t.transform);
		}

		// On an active object whose parents are active and not scaled to nothing (a closed popup).
		static bool Shown(Transform t)
		{
			for (Transform p = t; p != null; p = p.parent)
				if (!p.gameObject.active || p.localScale.x == 0 || p.localScale.y == 0) return false;
			return true;
		}
	}
}
