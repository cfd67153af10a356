/*
 * Shows a round message from a Settings object, made up of a title, a middle button label and
 * optional lives and bits texts, and forwards middle button taps to the button's callback.
 */
using UnityEngine;

public class RoundScreen : MonoBehaviour {

    public class Settings {
        public LSButton.Settings middleButton;
        public string mainTitleText;
        /// <summary>
        /// Defaulting to empty means an unset lives or bits text clears the field instead of
        /// leaving old text.
        /// </summary>
        public string livesText = string.Empty;
        public string bitsText = string.Empty;
    }

    public SpriteText topGraphicText;
    public SpriteText middleButtonText;
    public SpriteText lifeCountText;
    public SpriteText bitsEarnedText;
    public UIButton middleButton;
    private Settings curSettings;

    private void Start() {
        middleButton.SetInputDelegate(OnMiddleButtonInput);
    }

    private void Update() {
    }

    public void ActivateScreen(Settings settings) {

        middleButtonText.Text = settings.middleButton.message;
        topGraphicText.Text = settings.mainTitleText;// Hacky, but I have two styles now on this screen.
        // A missing text object or a null string leaves that field unchanged.
        if (lifeCountText != null && settings.livesText != null) {
            lifeCountText.Text = settings.livesText;
        }
        if (bitsEarnedText != null & settings.bitsText != null) {
            bitsEarnedText.Text = settings.bitsText;
        }
        curSettings = settings;
    }

    private void OnMiddleButtonInput(ref POINTER_INFO ptr) {

        // Taps before ActivateScreen are ignored.
        if ((curSettings != null) && ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
            curSettings.middleButton.callback();
        }

    }
}
