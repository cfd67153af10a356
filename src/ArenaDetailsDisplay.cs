/*
 * Fills four text fields with a summary of a level and lets callers show or hide them as a group.
 * Most values come from the level's first round, while the rounds text lists every round.
 */
using UnityEngine;

public class ArenaDetailsDisplay : MonoBehaviour {

    public SpriteText speedText;
    public SpriteText roundsText;
    public SpriteText difficultyText;
    public SpriteText livesText;

    private Renderer myRenderer;


    /// <summary>
    /// The getter reports the renderer cached in Start, while the setter switches only the four
    /// text renderers; reading it before Start runs finds myRenderer still null.
    /// </summary>
    public bool visible {
        get {
            return myRenderer.enabled;
        }
        set {
            SetRenderEnabled(value);
        }
    }

    public void SetLevel( Level level) {
        var firstRound = level.rounds[0];
        // A speedMultiplier of 1.5, for example, is shown as "1500".
        speedText.Text = (firstRound.speedMultiplier * 1000).ToString();
        roundsText.Text = BuildTextForRounds(level);
        difficultyText.Text = CalculateDifficultyDescription(firstRound.aiDifficulty);
        livesText.Text = level.startingLives.ToString();
    }

    private string BuildTextForRounds(Level level ) {
        string runningTotal = " ";
        // With rounds of 2, 3 and 4 AI the result is "[ 2 3 4 ]".
        foreach( var round in level.rounds)
            runningTotal += round.numOfAI.ToString() + " ";
        return "[" + runningTotal + "]";
    }

	// Use this for initialization
	private void Start () {
        myRenderer = renderer;
	}
    

    private void SetRenderEnabled( bool enabled) {
        speedText.renderer.enabled = enabled;
        roundsText.renderer.enabled = enabled;
        difficultyText.renderer.enabled = enabled;
        livesText.renderer.enabled = enabled;
    }

    /** Calculates a description based off the difficult enum
     * \param difficulty The AIDifficulty that will determine the textual description
     * 
     * \return A string describing the AI difficulty
     */
    private string CalculateDifficultyDescription( AIPlayer.DifficultySetting difficulty) {
        return difficulty.ToString();
    }
}
