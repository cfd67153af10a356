/*
 * Animates a lava surface. The overlay's alpha ramps between 0 and 1 and back, and both materials
 * scroll along flowVector.
 */
using UnityEngine;

[System.Serializable]
public class Lava : MonoBehaviour
{
	public Vector2 flowVector = new Vector2(0, 1);
	public float fps = 3;
	public Material baseMaterial;
	public Material overlayMaterial;

	private float frameSlider;
	private float deltaSlider = 1;
	public void Update ()
	{
		// Ping-pongs the alpha. With fps 3 each ramp takes about a third of a second; clamping at
		// 0 or 1 then flips the direction.
		frameSlider += deltaSlider*Time.deltaTime*fps;
		frameSlider = Mathf.Clamp(frameSlider, 0, 1);
		if (frameSlider >= 1 || frameSlider <= 0)
			deltaSlider *= -1;
		
		overlayMaterial.color = new Color(1,1,1,frameSlider); 
		// Both materials get the overlay's accumulated offset, so they scroll together.
		Vector2 offset = overlayMaterial.mainTextureOffset + Time.deltaTime*flowVector;
		overlayMaterial.mainTextureOffset = offset;
		baseMaterial.mainTextureOffset = offset;
	}
}
