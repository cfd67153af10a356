/*
 * Spins this object about its vertical axis every frame and, on request, plays a vertical hop
 * under constant gravity, then returns it to the height recorded in Start. SetJumpSpeed must run
 * before Jump, or launch speed and gravity stay zero and the hop ends on its first update.
 */
using UnityEngine;
using System;

[Serializable]
public class BikeSelectionShow : MonoBehaviour {
	public float rotationSpeed = 0.075f;
	
	bool jumping;
	float jumpingHeight;	
	float verticalSpeed;
	float jumpingSpeed;
	float bikeGravity;
	float originalHeight;
	
	// Use this for initialization
	public void Start () {
		GameModerator.InitializeColours();
		
		originalHeight = transform.position.y;
		verticalSpeed = 0.0f;
	}
	
	// Update is called once per frame
	public void Update () {
		transform.Rotate(0.0f, rotationSpeed * Time.deltaTime, 0.0f);
		
		if (jumping)
		{
			JumpUpdate();
		}
	}
	
	public void Jump()
	{
		if(!jumping)
		{
			jumping = true;
			verticalSpeed = jumpingSpeed;
		}	
	}
	
	void JumpUpdate()
	{
		float dt = Time.deltaTime;
		
		// Constant-acceleration step, v·dt + g·dt²/2, taken before the speed is updated below.
		jumpingHeight += (verticalSpeed * dt + dt*dt*(bikeGravity/2));
		

		if (jumpingHeight <= 0.0f)
		{
			jumping = false;
			jumpingHeight = 0.0f;
			verticalSpeed = 0.0f;

			Vector3 loc = transform.position;
			loc.y = originalHeight;
			transform.position = loc;
		}				
		else
		{
			verticalSpeed += bikeGravity*dt;
			
			Vector3 loc = transform.position;
			loc.y = originalHeight + jumpingHeight;
			transform.position = loc;
		}
	}
	
	/// <summary>
	/// Level 3 launches at LSConstants.baseJumpSpeed, 27.2; level 1 at a third of that, 9.07.
	/// </summary>
	public void SetJumpSpeed(int jumpLevel)
	{
		float jumpMod = (float)jumpLevel;
		jumpMod *= (1.0f/3.0f);
		
		jumpingSpeed = LSConstants.baseJumpSpeed * jumpMod;
		// Gravity is derived from the launch speed, so the peak v²/(2|g|) = 3.528/2 = 1.764 is the
		// same at every level, and a higher level only shortens the hop.
		bikeGravity = -(jumpingSpeed*jumpingSpeed)/3.528f;
	}
}
