using UnityEngine;

/// <summary>
/// Plays a sprite sheet ("filmstrip") on targetMaterial: the texture offset steps from frame to frame,
/// left to right and top row first, at framesPerSecond. Without loop it holds the last frame.
/// </summary>
[System.Serializable]
public class FilmstripAnimator : MonoBehaviour {
	public Material targetMaterial;
	public int columns = 4;
	public int rows = 4;
	public int frameCount = 16;
	public float framesPerSecond = 24.0f;
	public bool loop = false;

	private float elapsed = 0.0f;

	// After Update, where the explosion hands over its material.
	public void LateUpdate () {
		elapsed += Time.deltaTime;
		if (targetMaterial == null) {
			return;
		}
		
		int cols = Mathf.Max(columns, 1);
		int rowCount = Mathf.Max(rows, 1);
		int frames = Mathf.Clamp(frameCount, 1, cols * rowCount);
		int frame = Mathf.Max(Mathf.FloorToInt(elapsed * framesPerSecond), 0);
		frame = loop ? frame % frames : Mathf.Min(frame, frames - 1);
		
		int column = frame % cols;
		int row = frame / cols;
		// Texture coordinates start at the bottom, the sheet at the top.
		targetMaterial.mainTextureOffset = new Vector2((float)column / cols, 1.0f - (float)(row + 1) / rowCount);
	}
}
