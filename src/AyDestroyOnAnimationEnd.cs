/*
 * Destroys its own game object once the assigned animation has started playing and then stopped,
 * checking each frame.
 */
using UnityEngine;

public class AyDestroyOnAnimationEnd : MonoBehaviour {
	public Animation animation;
	private bool animationStarted = false;

	void Update () {
		if (animationStarted && !animation.isPlaying)
		{
			Destroy(gameObject);
		} else if (animation.isPlaying && !animationStarted) {
			animationStarted = true;
		}
	}
}
