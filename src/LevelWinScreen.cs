/*
 * Shows the end-of-arena summary. ActivateScreen copies three messages from the HUD settings into
 * the info texts, takes the title and third heading from local settings or their defaults, and
 * hands the button settings to the two buttons. It also switches the layout between one and two
 * buttons. Start records the two-button layout, so it must run before the layout is switched.
 */
using UnityEngine;

public class LevelWinScreen : MonoBehaviour {
    public class Settings {
        public string title;
        public string info3Title;

        public Settings() {
            title = "Arena\ncomplete";
            info3Title = "Lives";
        }
    }
    
    public SpriteText displayedInformation1;
    public SpriteText displayedInformation2;
    public SpriteText displayedInformation3;
    public SpriteText displayedInformationTitle3;
    public SpriteText titleText;

    public LSButton nextLevelButton;
    public LSButton mainMenuButton;
    private ChallengeWinScreen.HUDSettings curSettings;

    // New positioning and auto layout properties.
    private bool _nextLevelButtonVisible;
    /// <summary>
    /// Moves the buttons only when the value changes. Shown puts the main menu at -twoButtonsXValue
    /// and the next-level button at its recorded y. Hidden centres the main menu at x 0 and moves
    /// the next-level button to y -20. A main menu starting at x 3 returns to -3 when shown.
    /// </summary>
    private bool nextLevelVisible {
        get {
            return _nextLevelButtonVisible;
        }
        set {
            if( _nextLevelButtonVisible != value ) {
                var newPos = mainMenuButtonTransform.localPosition;
                newPos.x = (value ? -twoButtonsXValue : 0);
                mainMenuButtonTransform.localPosition = newPos;
                newPos = nextLevelButtonTransform.localPosition;
                newPos.y = (value ? originalNextLevelYValue : -20);
                nextLevelButtonTransform.localPosition = newPos;
                _nextLevelButtonVisible = value;
            }
        }
    }

    public Transform mainMenuButtonTransform;
    public Transform nextLevelButtonTransform;

    private float twoButtonsXValue;
    private float originalNextLevelYValue;

    protected virtual void Start() {
        // Starts true because the recorded positions are the two-button layout, so a first set to
        // true moves nothing.
        _nextLevelButtonVisible = true;
        twoButtonsXValue = Mathf.Abs(mainMenuButtonTransform.localPosition.x);
        originalNextLevelYValue = nextLevelButton.transform.localPosition.y;
    }

    public void ActivateScreen( ChallengeWinScreen.HUDSettings settings, Settings localSettings = null) {
        curSettings = settings;
        displayedInformation1.Text = settings.topGraphicButton.message;  // Hacky, but I have two styles now on this screen.
        displayedInformation3.Text = settings.livesText.message;
        displayedInformation2.Text = settings.middleButton.message;
        if( localSettings == null) {
            localSettings = new Settings();
        }
        titleText.Text = localSettings.title;
        displayedInformationTitle3.Text = localSettings.info3Title;
        nextLevelVisible = curSettings.rightButton.active;
        nextLevelButton.settings = settings.rightButton;
        mainMenuButton.settings = settings.leftButton;
    }

}
