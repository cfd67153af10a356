using UnityEngine;

/*
 * This script when attached to TextMesh or GUIText shall turn it to a colored version of itself. 
 * */

public class ColoredFont : MonoBehaviour{
	
	public Color FontColor;
	
	/// <summary>
	/// Fixed dark grey, fully opaque, for the disabled look.
	/// </summary>
	private Color disabledColor = new Color(0.3f, 0.3f, 0.3f , 1 );
	
	/// <summary>
	/// Applies FontColor on wake, so the Inspector value shows immediately.
	/// </summary>
	void Awake(){
		Enable();
	}
	
	public void Disable() {
		TextMesh t1 = transform.GetComponent<TextMesh>();
		GUIText t2 = transform.GetComponent<GUIText>();	
		Renderer t3 = transform.GetComponent<Renderer>();
		// A TextMesh draws through its Renderer, so its colour is set on the renderer's material.
		if(t1!=null){
			renderer.material.color =disabledColor;
		}
		if(t2!=null){
			t2.material.color = disabledColor;	
		}
		if(t3) {
			t3.material.color = disabledColor;
		}
	}
	
	public void Enable() {
		TextMesh t1 = transform.GetComponent<TextMesh>();
		GUIText t2 = transform.GetComponent<GUIText>();	
		Renderer t3 = transform.GetComponent<Renderer>();
		if(t1!=null){
			renderer.material.color =FontColor;
		}
		if(t2!=null){
			t2.material.color = FontColor;	
		}
		if(t3) {
			t3.material.color = FontColor;
		}
	}
		
	/// <summary>
	/// Sets only the renderer's material; a GUIText is not affected.
	/// </summary>
	public void SetColor(Color c) {
        renderer.material.color = c;
	}
}
