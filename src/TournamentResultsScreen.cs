/*
 * Animates a tournament score update. SetResults writes the old total and prepares the counters,
 * and StartAnimation starts them. After a one-second delay, Update counts the level score up from
 * 0 while the total rises by the same steps from the old total.
 */
using UnityEngine;
public class TournamentResultsScreen : MonoBehaviour {

    public SpriteText oldScoreText;
    public SpriteText totalText;
    public SpriteText levelText;

    const float durationOfScoreAnimation = 0.75f; // sec
    const float startDelayInSeconds = 1f; // sec

    private float delayLeft;
    private float currentTicks;

    private ResultsScreen.TextAnimation levelAnimation;
    private ResultsScreen.TextAnimation totalAnimation;

    private bool animationActive;

    public void SetResults( int oldTotal, int levelScore ) {
        levelAnimation.Reset( levelText, levelScore, 0 );
        // With oldTotal 500 and levelScore 150, the level text goes from 0 to 150 and the total
        // from 500 to 650.
        totalAnimation.Reset( totalText, oldTotal + levelScore, oldTotal );
        oldScoreText.Text = oldTotal.ToString();
        delayLeft = startDelayInSeconds;
    }

    public void StartAnimation() {
        animationActive = true;
    }

    private void Start() {
    }

    private void Update() {
        if( !animationActive ) {
            return;
        }
        // Real seconds; with time stopped nothing moves.
        float dt = Time.timeScale > 0f ? Time.deltaTime / Time.timeScale : 0f;
        if( delayLeft > 0f ) {
            delayLeft -= dt;
            return;
        }
        // The level score sets the step rate per 0.75 s, and the clamped tick count then moves the
        // total by the same amount.
        currentTicks += levelAnimation.finalValue * dt / durationOfScoreAnimation;
        if( currentTicks > 1 ) {
            int numTicks = Mathf.FloorToInt( currentTicks );
            currentTicks -= numTicks;
            levelAnimation.Update( ref numTicks );
            totalAnimation.Update( ref numTicks );
            if( totalAnimation.IsDone() && levelAnimation.IsDone() ) {
                animationActive = false;
            }
        }
    }
}
