/*
 * Keeps one best score per level in memory and stores them as JSON under a fixed file name.
 * Initialize must be called before use; until then submissions are ignored and lookups return 0.
 * Initialize creates a zeroed array and then overlays the saved scores whose indices fit.
 */
using UnityEngine;

public class ChHighscores : AySingleton<ChHighscores> {

	const string highscoreFileName = "cHighscores.dat";

	int[] highscores;
	
	public ChHighscores() {
	}

	public void SubmitNewScore(int levelIndex, int newScore) {
		// Only a strictly higher score replaces the stored one and writes the file; an equal score
		// does nothing.
		if (IsInitialized () && newScore > highscores [levelIndex]) {
			highscores[levelIndex] = newScore;
			Save();
		}
	}

	public int GetHighscoreForLevel(int levelIndex) {
		return (IsInitialized () && levelIndex < highscores.Length ) ? highscores[levelIndex] : 0;
	}

	public bool IsInitialized() {
		return highscores != null;
	}

	public void Initialize(int numOfLevels) {
		if (IsInitialized ()) return;

		highscores = new int[numOfLevels];
		for (int i = 0; i < numOfLevels; i++) {
			highscores[i] = 0;
		}

		Load ();
	}

	void Save() {
		AyogoUnityClient.JSObject jb = new AyogoUnityClient.JSObject ();
		jb.Set ("scores", highscores);

		string serializedInfo = jb.ToJSON ();
		AyUtil.StringToFile (serializedInfo, highscoreFileName, true);
	}

	void Load() {
		string fileContents = AyUtil.StringFromFile (highscoreFileName, true);

		if (fileContents != string.Empty) {

			AyogoUnityClient.JSObject jb = AyogoUnityClient.JSObject.FromJSON(fileContents);
			if (jb != null && jb.ToString () != "null" && jb.Has("scores")) {
				AyogoUnityClient.JSObject scores = jb["scores"];

				// Keys are the array indices written by Save; saved entries beyond the current
				// level count are dropped.
				foreach (string thisKey in scores.GetKeys()) {
					int index = int.Parse(thisKey);
					if (index < highscores.Length) {
						highscores[index] = scores.Get<int>(thisKey);
					}
				}
			}
		}
	}
}
