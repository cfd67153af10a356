/*
 * Displays the lives count from a ChallengeLevelProgression as sprite text tinted with a color
 * derived from the first player's color. SetChallengeProgression must run before UpdateLives,
 * which reads the count from it.
 */
using UnityEngine;

public class LivesHUD : MonoBehaviour {
	public ChallengeLevelProgression challenge;
    private Rect livesRect;
    private GUIStyle style;
    
    // current count (SpriteText)
    public SpriteText livesText;
    // static "Lives" (SpriteText)
    public SpriteText livesTextStatic;
    
    public bool destroyObject;
    
    // tracks visible state
    bool _visible = true;
    public bool visible {
        get {return _visible;}
        set {
            // Renderers are switched only when the value actually changes, so repeated sets do
            // nothing.
            if (_visible != value) {
                livesText.renderer.enabled = value;
                livesTextStatic.renderer.enabled = value;
                _visible = value;
            }
        }
    }
    
    public void UpdateLives() {
        livesText.Text = challenge.NumOfLives().ToString();
    }
    
    public void SetChallengeProgression(ChallengeLevelProgression progression) {
		challenge = progression;
		// colorMap is indexed by the first player's color, and the entry goes through
		// AyUtil.HalfColor before it tints both texts.
		Color color = (Color)GameModerator.colorMap[AySingleton<GameMode>.instance.firstPlayer.color];
		AyUtil.HalfColor(ref color);
		livesText.Color = color;
		livesTextStatic.Color = color;
        UpdateLives();
    }
    
    public void DestroyObject() {
        Destroy(gameObject);
    }
}
