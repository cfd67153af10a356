/*
 * Animates this object's scale between zero and one as a pop-in and pop-out that subclasses
 * trigger through BaseShow and BaseHide. Each frame moves the scale a share of the remaining gap,
 * then snaps it once close enough. A flag marks an unfinished hide so that disabling mid-hide
 * still leaves the object hidden. Start caches the transform, so it must run before either call.
 */
using UnityEngine;
using System.Collections;

public abstract class PopUpBase : MonoBehaviour {


	private Transform myTransform;
	private static Vector3 one = new Vector3(1,1,1);
	private static Vector3 zero = new Vector3(0,0,0);
	private bool attemptingPopDown = false;

	public virtual void Start(){
		myTransform = transform;
	}
	
	// Each animation stops the other, which would otherwise pull the scale back every frame.
	protected void BaseShow(){
		StopAllCoroutines();
		attemptingPopDown = false;
		StartCoroutine(PopUpAnimation());
	}
	
	protected void BaseHide(){
		StopAllCoroutines();
		StartCoroutine(PopDownAnimation());
	}
	
	private void OnDisable(){
		if(attemptingPopDown){
			// Disabling stops the hide coroutine, so the scale is snapped to zero here instead.
			myTransform.localScale = Vector3.zero;
			attemptingPopDown = false;
		}
	}
	
	private IEnumerator PopUpAnimation(){
		// Only x is tested; at 60 fps each step closes about a sixth of the gap (10/60).
		while(myTransform.localScale.x<=.98f){
			myTransform.localScale = Vector3.Lerp(myTransform.localScale,one,Time.deltaTime*10);	
			yield return null;
		}
		myTransform.localScale = one;
		yield return null;
	}
	
	private IEnumerator PopDownAnimation(){
		attemptingPopDown = true;
		// Stops once x is under 0.02, then snaps fully to zero.
		while(myTransform.localScale.x>=.02f){
			myTransform.localScale = Vector3.Lerp(myTransform.localScale,zero,Time.deltaTime*10);	
			yield return null;
		}
		myTransform.localScale = zero;	
		attemptingPopDown = false;
		yield return null;
	}
}
