/*
 * Plays the round results animation. After a one-second delay it counts the time, victory and kill
 * scores up one after another, each over about 0.75 s, while the total counts up by the same
 * steps. Zero scores are skipped with an extra pause. When the last score finishes it writes the
 * final total, waits 2.5 s and calls the end callback.
 */
using UnityEngine;

public class ResultsScreen : MonoBehaviour {

    // Internal data structures
    public struct TextAnimation {
        public SpriteText textBox;
        public int finalValue;
        public int currentValue;

        // Increments current value, updates text, and changes numberOfTicks by how many increments it went through.
        public void Update( ref int numberOfTicks ) {
            int newValue = currentValue + numberOfTicks;
            // numberOfTicks is cut back to the step actually taken, so the caller can pass the
            // same value on to the total. At 90 of 100 with 15 ticks, the value becomes 100 and
            // the ticks become 10.
            if( newValue > finalValue ) {
                newValue = finalValue;
                numberOfTicks = finalValue - currentValue;
            }
            textBox.Text = newValue.ToString();
            currentValue = newValue;
        }
        public bool IsDone() {
            return currentValue == finalValue;
        }
        public void Reset( SpriteText textBox_, int finalValue_, int startValue = 0 ) {
            textBox = textBox_;
            finalValue = finalValue_;
            currentValue = startValue;
            textBox.Text = startValue.ToString();
        }
    }

    // GameObject References
    public SpriteText survivalText;
    public SpriteText victoryText;
    public SpriteText killText;
    public SpriteText totalText;
    public SpriteText survivalSecondsText;
    public SpriteText killCountText;

    // Animation Timers
    private float delayLeft;
    private float endDelay;
    /// <summary>
    /// Fractional ticks are carried between frames until at least one whole step is due.
    /// </summary>
    private float currentTicks;
    private int currentTextIndex;

    // Parameters for the results text.
    const float durationOfScoreAnimation = 0.75f; // sec
    const float startDelayInSeconds = 1f; // sec
    const float endDelayInSeconds = 2.5f;

    // State variables
    private RoundScore curResults;
    private TextAnimation curAnimation;
    private TextAnimation totalAnimation;
    private System.Action endCallback;
    private bool animationActive;

    private void Awake() {
        // A null textBox marks the state before the first score, which IncrementTextAnimation
        // steps from.
        curAnimation.textBox = null;
        totalAnimation.textBox = totalText;
        ClearText();
    }

    public void SetResults( RoundScore theResults, System.Action endCallback_ = null ) {
        this.curResults = theResults;
        this.endCallback = endCallback_;
        totalAnimation.finalValue = theResults.CalculateTotal();
        totalAnimation.currentValue = 0;
        killCountText.Text = theResults.killCount.ToString("0.0");
        survivalSecondsText.Text = AyUtil.FormatString_SecondsToMinutes(theResults.timeSeconds);
        delayLeft = startDelayInSeconds;
        ClearText();
        animationActive = true;
        IncrementTextAnimation();
    }

    private void Update() {
        if( !animationActive ) {
            return;
        }
        // Divides out the time scale to get real seconds, so a slowed game does not slow the
        // count: deltaTime 0.01 at timeScale 0.5 gives 0.02.
        float dt = Time.deltaTime / Time.timeScale;
        if( delayLeft > 0f ) {
            delayLeft -= dt;
            return;
        }
        if( endDelay > 0f ) {
            endDelay -= dt;
            if( endDelay <= 0 ) {
                endDelay = 0;
                animationActive = false;
                if( endCallback != null ) {
                    endCallback();
                }
            }
            return;
        }
        // Otherwise increment and update text.
        currentTicks += curAnimation.finalValue * dt / durationOfScoreAnimation;
        if( currentTicks > 1 ) {
            int numTicks = Mathf.FloorToInt( currentTicks );
            currentTicks -= numTicks;
            curAnimation.Update( ref numTicks );
            totalAnimation.Update( ref numTicks );
            if( curAnimation.IsDone() ) {
                IncrementTextAnimation();
            }
        }
    }

    /// <summary>
    /// Advances through survival, victory, kill and back to null. On the last step it shows the
    /// final total and starts the end delay, which Update checks before counting.
    /// </summary>
    private void IncrementTextAnimation() {
        curAnimation.currentValue = 0;
        if( curAnimation.textBox == null ) {
            curAnimation.textBox = survivalText;
            curAnimation.finalValue = curResults.timeScore;
        } else if( curAnimation.textBox == survivalText) {
            curAnimation.textBox = victoryText;
            curAnimation.finalValue = curResults.victoryScore;
        } else if( curAnimation.textBox == victoryText ) {
            curAnimation.textBox = killText;
            curAnimation.finalValue = curResults.killScore;
        } else if( curAnimation.textBox == killText) {
            curAnimation.textBox = null;
            curAnimation.finalValue = 0;
            totalAnimation.textBox.Text = totalAnimation.finalValue.ToString();
            endDelay = endDelayInSeconds;
        }
        // A zero score would never produce ticks, so it is shown as 0 at once and skipped, with
        // 0.75 s of delay added in its place.
        if( curAnimation.textBox != null && curAnimation.finalValue == 0) {
            delayLeft += durationOfScoreAnimation;
            curAnimation.textBox.Text = "0";
            IncrementTextAnimation();
        }
    }

    private void ClearText() {
        survivalText.Text = string.Empty;
        victoryText.Text = string.Empty;
        killText.Text = string.Empty;
        totalText.Text = string.Empty;
    }
}
