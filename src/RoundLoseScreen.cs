/*
 * Shows the round-lost texts from the HUD settings given to ActivateScreen and forwards middle
 * button taps to the middle callback in those settings.
 */
using UnityEngine;
public class RoundLoseScreen : MonoBehaviour {

    public SpriteText topGraphicText;
    public SpriteText middleButtonText;
    public UIButton middleButton;
    private ChallengeWinScreen.HUDSettings curSettings;

    private void Start() {
        middleButton.SetInputDelegate(OnMiddleButtonInput);
    }

    private void Update() {
    }

    public void ActivateScreen(ChallengeWinScreen.HUDSettings settings) {
        // settings must be non-null, because both messages are read from it before anything is
        // stored.
        middleButtonText.Text = settings.middleButton.message;
        topGraphicText.Text = settings.topGraphicButton.message; // Hacky, but I have two styles now on this screen.
        curSettings = settings;

    }

    private void OnLeftButtonInput(ref POINTER_INFO ptr) {
        if ((curSettings != null) && ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {

            curSettings.leftButton.callback();
        }

    }

    private void OnMiddleButtonInput(ref POINTER_INFO ptr) {
        // Taps before ActivateScreen has stored settings are ignored; after that, the middle
        // callback must be set.
        if ((curSettings != null) && ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
            curSettings.middleButton.callback();
        }

    }

    private void OnRightButtonInput(ref POINTER_INFO ptr) {
        if ((curSettings != null) && ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
            curSettings.rightButton.callback();
        }

    }
}
