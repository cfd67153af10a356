using UnityEngine;

// An easy referene to all of the possible scores to display for a player. 
/* The display for these screens will be given to us by the art people, so no code should exist here. */
public class MasterResultsScreen : MonoBehaviour {

    /// <summary>
    /// Holds the four buttons of a results screen by value; Clear marks all of them inactive.
    /// </summary>
    public class HUDSettings {
        public HUDButton leftButton;
        public HUDButton topGraphicButton;
        public HUDButton rightButton;
        public HUDButton middleButton;

        public HUDSettings() {
            Clear();
        }

        public void Clear() {
            leftButton.active = false;
            rightButton.active = false;
            middleButton.active = false;
            topGraphicButton.active = false;
        }
    }
    
    /// <summary>
    /// A struct, so copies taken from HUDSettings do not write back into it.
    /// </summary>
    public struct HUDButton {
        public string message;
        public System.Action callback;
        public bool active;
    }

    /// <summary>
    /// Challenge and survival options cover one level; WIN_ROUND and LOSE_ROUND cover multi-level
    /// challenge play.
    /// </summary>
    public enum ScreenOptions {
        // Single Level - Challenge Mode
        CHALLENGE_WIN_LEVEL,
        CHALLENGE_LOSE_LEVEL,

        // Single Level - Survival Mode
        SURVIVAL_WIN_LEVEL,
        SURVIVAL_LOSE_LEVEL,

        // Multi Level - Challenge Mode
        WIN_ROUND,
        LOSE_ROUND,
    }

    private ScreenOptions screenType;
    private HUDSettings curSettings;
    
    private void ActivateScreen( HUDSettings settings, ScreenOptions screenSelected ) {
        curSettings = settings;
        screenType = screenSelected;
    }

    private void DesactivateChildren( ScreenOptions screenActivated ) {

        // Every option currently falls through to the same empty case.
        switch( screenActivated ) {
            case ScreenOptions.CHALLENGE_LOSE_LEVEL:
            case ScreenOptions.CHALLENGE_WIN_LEVEL:
            case ScreenOptions.SURVIVAL_LOSE_LEVEL:
            case ScreenOptions.SURVIVAL_WIN_LEVEL:
            case ScreenOptions.WIN_ROUND:
            case ScreenOptions.LOSE_ROUND: {
                break;
            }
        }
    }
}
