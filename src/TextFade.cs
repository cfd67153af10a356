/*
 * Fades a SpriteText in, holds it opaque and fades it out again, driven by elapsed time in Update.
 * Start hides the text, and FadeInFadeOut starts the timeline. With a fade of 1 and a hold of 2,
 * alpha is 0.5 at 0.5 s, 1 at 2 s, 0.5 at 3.5 s, and 0 from 4 s on, when the animation stops.
 */
using UnityEngine;

public class TextFade : MonoBehaviour
{
	public SpriteText text;
	
	bool animationActive;
	float animationTime;
	Color textColor;
	
	float fadeDuration = 0.0f;
	float holdDuration = 0.0f;
	
	public void FadeInFadeOut(float fadeDuration_, float opaqueHoldDuration) 
	{
		// Recaptures the text's current color, so an RGB change made since Start is kept; only
		// alpha is animated.
		textColor = text.Color;
		fadeDuration = fadeDuration_;
		holdDuration = opaqueHoldDuration;
		animationActive = true;
		animationTime = 0.0f;
	}
	
	private void Start() 
	{
		textColor = text.Color;
		SetAlpha(0.0f);
	}

	private void Update()
	{
		if (!animationActive) 
		{
			return;
		}
		
		animationTime += Time.deltaTime;
		
		if (animationTime < fadeDuration) 
		{  // fading in
			SetAlpha(animationTime / fadeDuration);
		} 
		else if (animationTime < (fadeDuration + holdDuration)) 
		{  // fully opaque - center
			// Compares the cached alpha, so the opaque color is written once when the hold begins
			// rather than every frame.
			if (textColor.a != 1.0f) 
			{
				SetAlpha(1.0f);
			}
		} 
		else 
		{  // fading out
			// With a zero fade duration, no division by zero happens: the fade branches are
			// skipped, and alpha goes straight to 1 and then to 0.
			float end = fadeDuration * 2.0f + holdDuration;
			if (animationTime < end) 
			{
				float remainingTime = end - animationTime;
				SetAlpha(remainingTime / fadeDuration);
			} 
			else 
			{  // done
				SetAlpha(0.0f);
				animationActive = false;
			}
		}
	}

	private void SetAlpha(float alpha)
	{
		textColor.a = alpha;
		text.Color = textColor;
	}
}
