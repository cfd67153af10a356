/*
 * Colors the text or mesh on the same GameObject by writing to its renderer's or GUIText's
 * material: FontColor when enabled (applied on Awake) and a fixed dark grey when disabled.
 */
using UnityEngine;

/*
 * This script when attached to TextMesh or GUIText shall turn it to a colored version of itself. 
 * */

public class ColoredFont : MonoBehaviour{
	
	public Color FontColor;
	
	/// <summary>
	/// Opaque grey with each RGB channel at 0.3, used by Disable.
	/// </summary>
	private Color disabledColor = new Color(0.3f, 0.3f, 0.3f , 1 );
	
	/// <summary>
	/// Runs when the component loads, so FontColor shows before any caller toggles the state.
	/// </summary>
	void Awake(){
		Enable();
	}
	
	public void Disable() {
		TextMesh textMesh = transform.GetComponent<TextMesh>();
		GUIText guiText = transform.GetComponent<GUIText>();	
		Renderer rend = transform.GetComponent<Renderer>();
		if(textMesh!=null){
			renderer.material.color =disabledColor;
		}
		if(guiText!=null){
			guiText.material.color = disabledColor;	
		}
		if(rend) {
			rend.material.color = disabledColor;
		}
	}
	
	public void Enable() {
		TextMesh textMesh = transform.GetComponent<TextMesh>();
		GUIText guiText = transform.GetComponent<GUIText>();	
		Renderer rend = transform.GetComponent<Renderer>();
		if(textMesh!=null){
			renderer.material.color =FontColor;
		}
		if(guiText!=null){
			guiText.material.color = FontColor;	
		}
		if(rend) {
			rend.material.color = FontColor;
		}
	}
		
	/// <summary>
	/// Sets only the renderer's material, not a GUIText's, and leaves FontColor unchanged, so a
	/// later Enable restores FontColor.
	/// </summary>
	public void SetColor(Color c) {
        renderer.material.color = c;
	}
}
