using System;
using UnityEngine;

/// <summary>
/// Kill indicator class which schedules and trigers killing spree feedback
/// </summary>
public class KillIndicator : MonoBehaviour {

    /// <summary>
    /// SpriteText for Kill Message
    /// </summary>
    public SpriteText killMessageText;

    /// <summary>
    /// SpriteText for score earned from Kill Message
    /// </summary>
    public SpriteText scoreText;

    /* Used to control the fade in and out of the text. This
	 * duration represents both the fade out and fade in, meaning
	 * that the total duration will be twice this value.
	 */
    /// <summary>
    /// Quick fade from opaque to transparant
    /// </summary>
    public float quickFadeTime  = 0.5f;


    /// <summary>
    /// Time to keep the Message at full opacity
    /// </summary>
    public float killTypePersistentTime = 0.25f;

    /// <summary>
    /// Time to animate the panning of the Score
    /// </summary>
    public float panDuraton = 1f;

    /// <summary>
    /// Value used to set the Start X postion of Score Text
    /// </summary>
    public float startScoreX = 1.2f;


    /// <summary>
    /// Value used to set the End X postion of Score Text
    /// </summary>
    public float endScoreOffsetX = 4f;

    float endScoreX = 13f;


    /// <summary>
    /// Value used to set the Start Y postion of Score Text
    /// </summary>
    public float startScoreY = 0.1f;

    /// <summary>
    /// Value used to set the End Y postion of Score Text
    /// </summary>
    public float endScoreY = 4.3f;
    float animationTime;
    bool animationActive;
    Vector3 killScorePosition;
    Color killMessageColor, killScoreColor;

    /// <summary>
    /// Kills Text on Game HUD
    /// </summary>
    public KillsHUD killHud;

    /// <summary>
    /// This methods initiates trigger of kill spree HUD feedbacks.
    /// </summary>
    /// <param name="playerString">string name of player color</param>
    /// <param name="killMessage">string Kill HUD Message</param>
    /// <param name="score">current kill spree scores</param>
    public void StartAnimation(string playerString, string killMessage, float score)
    {
        killMessageColor = (Color)GameModerator.colorMap[playerString];
        killScoreColor = killMessageColor;

        // currently animating, add to score so far
        if (animationActive)
            score += int.Parse(scoreText.Text);

        // Alpha starts at 0 and Update fades both texts in from there.
        killMessageColor.a = 0.0f;
        killScoreColor.a = 0.0f;
        killMessageText.Color = killMessageColor;
        scoreText.Color = killScoreColor;
        killScorePosition.x = startScoreX;
        killScorePosition.y = startScoreY;
        scoreText.transform.localPosition = killScorePosition;

        killMessageText.Text = killMessage;
        scoreText.Text = score.ToString("0");

        animationActive = true;
        animationTime = 0.0f;
    }

    /// <summary>
    /// Cancels the current animation.
    /// </summary>
    public void CancelAnimation()
    {
        if( animationActive)
        {
            SetMessageAlpha(0.0f);
            SetScoreAlpha(0.0f);

            animationActive = false;
			if (killHud != null)
			{
				Debug.Log (killHud.name);
				// Cancelling still credits the displayed score, so an interrupted pop-up is not
				// lost.
				killHud.AddScore(float.Parse(scoreText.Text));
			}
        }
    }
    // Use this for initialization
	void Start () {
        killMessageColor = killMessageText.color;
        killScoreColor = scoreText.color;
        
        SetMessageAlpha(0.0f);
        SetScoreAlpha(0.0f);
        
        killScorePosition = scoreText.transform.localPosition;
        killScorePosition.x = startScoreX;
        killScorePosition.y = startScoreY;
        scoreText.transform.localPosition = killScorePosition;

        // End x is measured from the left screen edge, so it depends on screen width rather than
        // the serialized 13.
        endScoreX = AySingleton<AyEZGUI>.instance.CalculateXPos(AyEZGUI.Side.LEFT, endScoreOffsetX);
    }
	
	// Update is called once per frame
	void Update () {

		if( !animationActive)
        {
            return;
        }

        animationTime += Time.deltaTime;

        // compute fading message up
        if (animationTime < quickFadeTime)
        {
            // Fade in over quickFadeTime; at 0.25 s with the default 0.5 s, alpha is 0.5.
            SetMessageAlpha(animationTime / quickFadeTime);
        }
        // compute fading message down
        else if (animationTime < (quickFadeTime + killTypePersistentTime))
        {
            if (killMessageColor.a != 1.0f)
            {
                SetMessageAlpha(1.0f);
            }
        }
        else
        {
            // Message lifetime is fade in, hold, fade out: 0.5 * 2 + 0.25 = 1.25 s with defaults.
            float maxDuration = (quickFadeTime * 2) + killTypePersistentTime;
            if (animationTime < maxDuration)
            {
                float remainingTime = maxDuration - animationTime;
                SetMessageAlpha(remainingTime / quickFadeTime);
            }
            else if (killMessageColor.a != 0.0f)
            {
                SetMessageAlpha(0.0f);
            }
        }

        // compute fading score up
        if (animationTime < quickFadeTime)
        {
            SetScoreAlpha(animationTime / quickFadeTime);
        }
        else if (animationTime < (quickFadeTime + panDuraton))
        {
            float maxDuration = quickFadeTime + panDuraton;
            float remainingTime = maxDuration - animationTime;
            // Score pans over panDuraton after fading in, fading out during its last
            // quickFadeTime.
            killScorePosition.x = Mathf.Lerp(startScoreX, endScoreX, 1 - (remainingTime / panDuraton));
            killScorePosition.y = Mathf.Lerp(startScoreY, endScoreY, 1 - (remainingTime / panDuraton));
            scoreText.transform.localPosition = killScorePosition;

            if (remainingTime < quickFadeTime)
            {
                SetScoreAlpha(remainingTime / quickFadeTime);
            }
        }
        else if(killScoreColor.a != 0.0f)
        {
            SetScoreAlpha(0.0f);
        }

       
        // Ends only after the longer of the message and score timelines; with defaults max(1.25,
        // 1.5) = 1.5 s.
        float duration = Mathf.Max((quickFadeTime * 2) + killTypePersistentTime, quickFadeTime + panDuraton);
        if ( animationTime > duration)
        {
            animationActive = false;

            // Snaps to the end position and hands the shown score to killHud once, when the
            // animation finishes.
            killScorePosition.x = endScoreX;
            killScorePosition.y = endScoreY;
            scoreText.transform.localPosition = killScorePosition;
			if (killHud != null)
			{
				killHud.AddScore(float.Parse(scoreText.Text));
			}
        }
	}

    private void SetMessageAlpha(float alpha)
    {
        SetAlpha(killMessageText, ref killMessageColor, alpha);
    }

    private void SetScoreAlpha(float alpha)
    {
        SetAlpha(scoreText, ref killScoreColor, alpha);
    }

    private void SetAlpha(SpriteText textBox, ref Color color, float alpha)
    {
        color.a = alpha;
        textBox.Color = color;
    }
}
