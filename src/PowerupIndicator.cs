/*
 * Plays a fade in and fade out flash of a picked-up powerup's name in its color. It also shows the
 * last three whole seconds of the active powerup from the UsesPowerups given through
 * SetPlayerPowerups. The countdown text is written only when its value changes.
 */
using UnityEngine;

public class PowerupIndicator : MonoBehaviour {

    private const float fadeDuration = .75f;
    private const float holdDuration = 0.5f;

    public SpriteText pickedUpText;
    public SpriteText powerUpName;
    public SpriteText powerupCountdown;

    bool animationActive = false;
    float animationTime = 0.0f;
    Color textColor;

    TextFade pickedUpFade;
    TextFade nameFade;

    UsesPowerups usersPowerups;

    int timeLeft = 0;

    // Use this for initialization
    void Start()
    {
        if( pickedUpText != null )
        {
            // StartAnimation calls these TextFade components directly, so both texts need a
            // TextFade on the same object.
            pickedUpFade = pickedUpText.GetComponent<TextFade>();
        }
        if( powerUpName != null )
        {
            nameFade = powerUpName.GetComponent<TextFade>();
        }
        if (powerupCountdown != null)
        {
            powerupCountdown.Text = string.Empty;
        }
    }
    
    // Update is called once per frame
    void Update()
    {
        if (usersPowerups != null && usersPowerups.HasCountdownToShow())
        {
            // Rounds up while mapping whole seconds to themselves. For example, 3.0 gives 3, 2.5
            // gives 3, and 0.00005 gives 0.
            int curTimeLeft = Mathf.FloorToInt(usersPowerups.powerupTimeLeft - 0.0001f) + 1;
            // Values above 3 are skipped. A value of 0 clears the text instead of showing "0".
            if (curTimeLeft <= 3 && curTimeLeft != timeLeft)
            {
                powerupCountdown.Text = curTimeLeft > 0 ? curTimeLeft.ToString() : string.Empty;
                timeLeft = curTimeLeft;
            }
        }
        else if (timeLeft > 0)
        {
            powerupCountdown.Text = string.Empty;
            timeLeft = 0;
        }
    }

    public void StartAnimation(PowerupData data)
    {
        pickedUpText.Color = data.rgbColor;
        powerUpName.Color = data.rgbColor;
        powerUpName.Text = data.message;

        // Both texts fade in over 0.75 seconds, hold for 0.5 seconds and fade out.
        pickedUpFade.FadeInFadeOut(fadeDuration, holdDuration);
        nameFade.FadeInFadeOut(fadeDuration, holdDuration);
    }

    public void SetPlayerPowerups(UsesPowerups powerups)
    {
        usersPowerups = powerups;
    }
}
