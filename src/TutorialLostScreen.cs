/*
 * Passes a title and two button settings from SetSettings onto the screen's text and buttons.
 */
using UnityEngine;

public class TutorialLostScreen : MonoBehaviour {

    public LSButton leftButton;
    public LSButton rightButton;

    public SpriteText title;
    
    public class Settings {
        public LSButton.Settings leftButton;
        public LSButton.Settings rightButton;
        public string title;
    }

    private Settings curSettings;

    /// <summary>
    /// settings_ must be non-null; it is kept, and each button receives its matching entry.
    /// </summary>
    public void SetSettings( Settings settings_ ) {
        curSettings = settings_;
        leftButton.settings = curSettings.leftButton;
        rightButton.settings = curSettings.rightButton;
        title.Text = curSettings.title;
    }
}
