/*
 * Shows the level high score, this run's score and the survival total at their final values at
 * once. When the current and high scores are equal, both texts are coloured in the first player's
 * colour.
 */
using UnityEngine;

public class SurvivalScoreScreen : MonoBehaviour {
    public SpriteText currentScoreText;
    public SpriteText levelHighScoreText;
    public SpriteText survivalTotalScoreText;
    private ResultsScreen.TextAnimation levelAnimation;
    private ResultsScreen.TextAnimation currentAnimation;
    private ResultsScreen.TextAnimation survivalAnimation;

    public void SetResults( int levelHighScore, int currentScore, int survivalModeScore ) {
        Color color = (Color)GameModerator.colorMap[AySingleton<GameMode>.instance.firstPlayer.color];

        // Start and final values match, so Reset writes the final number with nothing left to
        // count.
        levelAnimation.Reset( levelHighScoreText, levelHighScore, levelHighScore);
        currentAnimation.Reset( currentScoreText, currentScore, currentScore );
        survivalAnimation.Reset( survivalTotalScoreText, survivalModeScore, survivalModeScore );

        if( levelHighScore == currentScore ) {
            currentScoreText.Color = color;
            levelHighScoreText.Color = color;
        }
    }
}
