/*
 * Keeps a running kill score and shows it padded to four digits. AddScore accumulates and
 * reformats, so adding 35 and then 7 shows "0042".
 */
using UnityEngine;

public class KillsHUD : MonoBehaviour {    
    public SpriteText scoreText;
    float score = 0;

    public bool visible {
        get
        {
            // Visibility is the text renderer's own state, with no separate flag.
            return scoreText.renderer.enabled;
        }
        set {
            scoreText.renderer.enabled = value;
        }
    }

    public Color Color
    {
        get { return scoreText.Color; }
        set { scoreText.Color = value; }
    }

	// Use this for initialization
	void Start () {
        scoreText.Text = "0000";
	}

    public void AddScore(float addScore)
    {
        score += addScore;
        scoreText.Text = score.ToString("0000");
    }
}
