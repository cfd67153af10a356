using UnityEngine;

public class FPSCounter : MonoBehaviour {
  public SpriteText fpsText; // Assign a Text object to this variable
  public float updateInterval = 0.5f;
  private float timeLeft;
  private float accumTime;
  private int frames;

  void Start() {
      timeLeft = updateInterval;
      accumTime = 0f;
      frames = 0;
  }

  /// <summary>
  /// Averages over the interval instead of per frame, e.g. 30 frames in 0.5 s shows "60.0".
  /// </summary>
  void Update () {
      timeLeft -= Time.deltaTime;
      accumTime += Time.deltaTime;
      frames++;

      // Interval ended - update GUI text and start new interval
      if (timeLeft <= 0.0f) {
          // display one fractional digit
          fpsText.Text = string.Empty + (frames / accumTime).ToString("00.0");
          // Resets to the full interval, so overshoot beyond zero is dropped rather than carried
          // over.
          timeLeft = updateInterval;
          accumTime = 0f;
          frames = 0;
      }
  }
}
