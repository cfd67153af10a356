using UnityEngine;

namespace Host
{
	// The challenge mode with the loader's default of AI bikes driven by AIPlayer3 (Loader.Settings.useNewAI), which
	// every rules class turns off; the `newai` command puts it in place of the current mode.
	public class EvolvingAIChallengeMode : ChallengeGameMode
	{
		public static void Replace()
		{
			Replace<EvolvingAIChallengeMode>();
		}

		protected override void SingletonAwake()
		{
			OnBuilt();
		}

		public override Loader.Settings BuildLoaderSettings()
		{
			Loader.Settings settings = base.BuildLoaderSettings();
			settings.useNewAI = true;
			return settings;
		}
	}
}
