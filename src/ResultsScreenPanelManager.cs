/*
 * Registers the results-related panels under their enum values with the scene object names they
 * map to, starting from NONE, and calls Dismiss once the base Start has run.
 */
using UnityEngine;

public class ResultsScreenPanelManager : PanelStateManager<ResultsScreenPanelManager.Panel> {

    /// <summary>
    /// RESULTS_SCREEN, TOURNMENT_SCORE_SCREEN and SURVIVAL_SCORE_SCREEN get no AddPanel call in
    /// this constructor.
    /// </summary>
    public enum Panel { NONE = 0, RESULTS_SCREEN = 1, TOURNMENT_SCORE_SCREEN = 2, SURVIVAL_SCORE_SCREEN = 3, CHALLENGE_WIN_SCREEN = 4,ROUND_LOSE_SCREEN = 5,ROUND_WIN_SCREEN = 6,SURVIVAL_LEVELWIN_SCREEN = 7 ,CHALLENGE_LEVELWIN_SCREEN = 8 ,LOADING_SCREEN = 9,PAUSE_MENU = 10 , GAME_OVER = 11, TUTORIAL_LOSE_SCREEN = 12 };

    public ResultsScreenPanelManager() : base( Panel.NONE ) { // priority order in the switch statement at the start of a round. - always show the last thing added to the switch statment.
        AddPanel( Panel.CHALLENGE_WIN_SCREEN, "[Panel] WinScreen" );
        AddPanel( Panel.ROUND_LOSE_SCREEN, "[Panel] RoundLose" );
        AddPanel( Panel.ROUND_WIN_SCREEN, "[Panel] RoundWin" );
        AddPanel( Panel.CHALLENGE_LEVELWIN_SCREEN, "[Panel] LevelWinChallenge" );
        AddPanel( Panel.SURVIVAL_LEVELWIN_SCREEN, "[Panel] LevelWinSurvival" );
        AddPanel( Panel.LOADING_SCREEN, "[Panel] LoadingScreen" );
        AddPanel( Panel.PAUSE_MENU, "[Panel] PauseMenu" );
        AddPanel( Panel.GAME_OVER, "[Panel] GameOver" );
        AddPanel( Panel.TUTORIAL_LOSE_SCREEN, "[Panel] TutorialLost" );
    }

    private void Start() {
        // This Start hides the base one, so the base setup is called explicitly before Dismiss.
        base.Start();
        Dismiss();
    }
}
