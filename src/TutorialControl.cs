/*
 * Runs a scripted tutorial on the bike this component sits on and supplies that bike's touch and
 * keyboard controls. A coroutine walks through numbered stages; each stage either waits a fixed
 * time or waits for a flag that the input handlers set, and some stages spawn an obstacle. The
 * static tutorial_stage is the shared cursor: the coroutine advances it, trigger hits advance it,
 * and OnGUI uses it to choose which text line to show. Start must build the GUITexture array
 * before the coroutine runs, and Update rebuilds the button rectangles every frame before polling
 * touches.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class TutorialControl : MonoBehaviour 
{	
	// Public members
	[HideInInspector]
	public BikeScript bikeScript;
	public GUISkin guiSkin;
	
	// Private members
	private bool leftControl = false;
	private bool rightControl = false;
	private bool heightControl = false;
	
	// Controls whether this tutorial system uses guitextures or not
	public bool use_guitextures = true;
	
	// So that we know if iOS controls are being drawn in OnGUI()
	public bool draw_iOS_controls = true;
	
	// Whether this is the top control scheme (used only for two player games)
	public bool is_on_top = false;
	
	// Tutorial control variables
	public bool tutorial_turning = true;
	public bool tutorial_jumping = false;
	public bool tutorial_powerups = false;
	
	// Text descriptor of current tutorial action
	[HideInInspector]
	public static int tutorial_stage;
	/// <summary>
	/// Filled in Awake and indexed by tutorial_stage, so entry n is the text shown while the
	/// tutorial is at stage n.
	/// </summary>
	public string[] tutorial_text;
	
	// Player responses
	public bool turned_left;
	public bool turned_right;
	public bool jumped;
	public bool jumped_over_wall;
	public bool finished_maze;
	
	// For removing and adding randoms
	[HideInInspector]
	public static bool had_randoms = false;
	[HideInInspector]
	public static bool had_powerups = true;
	
	/// <summary>
	/// The wall and maze prefabs are static, so every instance shares them; stages 9 and 12 clone
	/// them in front of the bike.
	/// </summary>
	[HideInInspector]
	public static GameObject tutorialJumpWall;
	[HideInInspector]
	public static GameObject tutorialMaze;
	
	public Texture2D left_arrow;
	public Texture2D right_arrow;
	public Texture2D jump_arrow;
	public Texture2D pause;
	public Texture2D powerup;
	
	private Rect leftBtnRectBot;
	private Rect rightBtnRectBot;
	private Rect leftBtnRectTop;
	private Rect rightBtnRectTop;
	private Rect pauseBtn;
	/// <summary>
	/// One rectangle per powerup inventory slot, in the top-left GUI coordinates used by touches
	/// and OnGUI.
	/// </summary>
	private Rect[] powerupRects;
	
	// GUITextures that will do the drawing if use_guitextures
	private GUITexture[] graphics;
	
	/// <summary>
	/// Fifteen lines, one for each stage from 0 to 14.
	/// </summary>
	void Awake()
	{		
		this.tutorial_text = new string[]{	"Welcome to the Lightspeeder tutorial.",
											"First we'll learn how to steer.",
											"Tap the left arrow to turn your bike to the left.",
											"Good.",
											"Now tap the right arrow to turn your bike to the right.",
											"Great!",
											"Now we'll learn to jump.",
											"Tap either of the jump buttons to make your bike jump.",
											"Good. Now we'll try something harder.",
											"Try jumping over this wall.",
											"Good job.",
											"Now let's put it all together.",
											"Get to the other side of the maze.",
											"Well done!",
											"This concludes the tutorial."
										};
	}
	
	/// <summary>
	/// Each stage block checks the current stage, so a run that starts with tutorial_stage already
	/// past 0 skips the earlier blocks and resumes there. Timed waits add up Time.deltaTime, so
	/// they stop while timeScale is 0.
	/// </summary>
	IEnumerator Tutorial()
	{
		float timeAccum = 0;
		// Most timed stages wait 2.5 seconds; stage 0 waits 2.0.
		float timeDelay = 2.5f;
		tutorial_turning = false;
		tutorial_jumping = false;
		tutorial_powerups = false;
		for(int i=0; i<graphics.Length; i++)
			graphics[i].enabled = false;
		// Slot 4 is the pause button, which stays available throughout.
		graphics[4].enabled = true;
		// Stage -1 is only for insuring that the while loop
		// doesn't exit prematurely when starting
		if(tutorial_stage == -1)
			tutorial_stage = 0;
		
		// Introduce the tutorial
		if(tutorial_stage == 0)
		{
			Debug.Log(tutorial_text[tutorial_stage]);
			// With timeDelay 2.5 this loop ends once 2.0 seconds have built up.
			while(timeAccum < timeDelay-0.5f)
			{
				timeAccum += Time.deltaTime;
				yield return null;
			}
			tutorial_stage++;
			timeAccum = 0;
		}
		
		if(tutorial_stage == 1)
		{
			Debug.Log(tutorial_text[tutorial_stage]);
			while(timeAccum < timeDelay)
			{
				timeAccum += Time.deltaTime;
				yield return null;
			}
			tutorial_stage++;
			timeAccum = 0;
		}
		
		// Learn to turn left and effect a left collision
		if(tutorial_stage == 2)
		{
			graphics[0].enabled = true;
			tutorial_turning = true;
			Debug.Log(tutorial_text[tutorial_stage]);
			// turned_left is set by ControlBike or PollControls when a left turn goes through.
			while(!turned_left)
			{
				yield return null;
			}
			tutorial_stage++;
		}
		
		// Post left collision text
		if(tutorial_stage == 3)
		{
			graphics[0].enabled = true;
			tutorial_turning = true;
			Debug.Log(tutorial_text[tutorial_stage]);
			while(timeAccum < timeDelay)
			{
				timeAccum += Time.deltaTime;
				yield return null;
			}
			tutorial_stage++;
			timeAccum = 0;
		}
		
		// Learn to turn right and effect a right collision
		if(tutorial_stage == 4)
		{
			tutorial_turning = true;
			graphics[0].enabled = true;
			graphics[1].enabled = true;
			Debug.Log(tutorial_text[tutorial_stage]);
			while(!turned_right)
			{
				yield return null;
			}
			tutorial_stage++;
		}
		
		// Post right collision text
		if(tutorial_stage == 5)
		{
			tutorial_turning = true;
			graphics[0].enabled = true;
			graphics[1].enabled = true;
			Debug.Log(tutorial_text[tutorial_stage]);
			while(timeAccum < timeDelay)
			{
				timeAccum += Time.deltaTime;
				yield return null;
			}
			tutorial_stage++;
			timeAccum = 0;
		}
		
		// Pre-educate about jumping
		if(tutorial_stage == 6)
		{
			tutorial_turning = true;
			graphics[0].enabled = true;
			graphics[1].enabled = true;
			Debug.Log(tutorial_text[tutorial_stage]);
			while(timeAccum < timeDelay)
			{
				timeAccum += Time.deltaTime;
				yield return null;
			}
			tutorial_stage++;
			timeAccum = 0;
		}
		
		// Start learning to jump
		if(tutorial_stage == 7)
		{
			graphics[0].enabled = true;
			graphics[1].enabled = true;
			graphics[2].enabled = true;
			graphics[3].enabled = true;
			tutorial_turning = true;
			tutorial_jumping = true;
			Debug.Log(tutorial_text[tutorial_stage]);
			while(!jumped)
			{
				yield return null;
			}
			tutorial_stage++;
		}
		
		// Display post jump text
		if(tutorial_stage == 8)
		{
			graphics[0].enabled = true;
			graphics[1].enabled = true;
			graphics[2].enabled = true;
			graphics[3].enabled = true;
			tutorial_turning = true;
			tutorial_jumping = true;
			Debug.Log(tutorial_text[tutorial_stage]);
			while(timeAccum < timeDelay)
			{
				timeAccum += Time.deltaTime;
				yield return null;
			}
			tutorial_stage++;
			timeAccum = 0;
		}
		
		// Display wall and text
		if(tutorial_stage == 9)
		{
			graphics[0].enabled = true;
			graphics[1].enabled = true;
			graphics[2].enabled = true;
			graphics[3].enabled = true;
			tutorial_turning = true;
			tutorial_jumping = true;
			GameObject wall = (GameObject)GameObject.Instantiate(
												tutorialJumpWall,
												transform.position+(bikeScript.BikeForwardDirection()*50.0f),
												transform.rotation);
			// Only OnTriggerEnter moves the stage on here, when the bike touches an Objective
			// collider.
			while(tutorial_stage == 9)
				yield return null;
			// The wall is removed as soon as the stage changes, so it only exists during stage 9.
			Destroy(wall);
		}
		
		// Display post jump over wall text
		if(tutorial_stage == 10)
		{
			graphics[0].enabled = true;
			graphics[1].enabled = true;
			graphics[2].enabled = true;
			graphics[3].enabled = true;
			tutorial_turning = true;
			tutorial_jumping = true;
			Debug.Log(tutorial_text[tutorial_stage]);
			while(timeAccum < timeDelay)
			{
				timeAccum += Time.deltaTime;
				yield return null;
			}
			tutorial_stage++;
			timeAccum = 0;
		}
		
		// Display post maze intro text
		if(tutorial_stage == 11)
		{
			graphics[0].enabled = true;
			graphics[1].enabled = true;
			graphics[2].enabled = true;
			graphics[3].enabled = true;
			tutorial_turning = true;
			tutorial_jumping = true;
			Debug.Log(tutorial_text[tutorial_stage]);
			while(timeAccum < timeDelay)
			{
				timeAccum += Time.deltaTime;
				yield return null;
			}
			tutorial_stage++;
			timeAccum = 0;
		}
		
		// Display maze and text
		if(tutorial_stage == 12)
		{
			graphics[0].enabled = true;
			graphics[1].enabled = true;
			graphics[2].enabled = true;
			graphics[3].enabled = true;
			tutorial_turning = true;
			tutorial_jumping = true;
			GameObject maze = (GameObject)GameObject.Instantiate(
												tutorialMaze,
												transform.position+(bikeScript.BikeForwardDirection()*75.0f),
												transform.rotation);
			// Reaching an Objective collider ends stage 12 and removes the maze.
			while(tutorial_stage == 12)
				yield return null;
			Destroy(maze);
			Debug.Log(tutorial_text[tutorial_stage]);
			while(timeAccum < timeDelay)
			{
				timeAccum += Time.deltaTime;
				yield return null;
			}
			// After the maze the stage runs 13 then 14, each line shown for timeDelay, and ends at
			// 15.
			tutorial_stage++;
			timeAccum = 0;
			Debug.Log(tutorial_text[tutorial_stage]);
			while(timeAccum < timeDelay)
			{
				timeAccum += Time.deltaTime;
				yield return null;
			}
			tutorial_stage++;
			timeAccum = 0;
		}
		
		// There is no yield between reaching 15 and this reset, so TutorialText never reads past
		// the last text entry; -1 hides the text.
		tutorial_stage = -1;
		
		// This mimics a yield break which is known to cause indefinite
		// execution behavior on a specific android device for
		// coroutines executing in first pass scripts
		yield return null;
	}
	
	/// <summary>
	/// Each Objective hit adds one to the shared stage, whatever stage the coroutine is waiting in.
	/// </summary>
	void OnTriggerEnter(Collider obj) 
	{ 
		if(obj.tag == "Objective")
			tutorial_stage += 1;
	}
	
	public void Start()
	{
		bikeScript = GetComponent(typeof(BikeScript)) as BikeScript;
		// Only cameras that follow this bike get the extra layer, so another player's camera does
		// not draw these buttons.
		CameraScript[] cameraScripts = (CameraScript[])FindObjectsOfType(typeof(CameraScript));
		foreach(CameraScript cs in cameraScripts)
		{
			if(cs.target == bikeScript.gameObject)
			{
				// 0x10000 is the mask bit for layer 0x10, the same layer given to the button
				// GUITextures and to this camera's effects object.
				cs.camera.cullingMask = cs.camera.cullingMask | 0x10000;
				cs.cameraEffects.gameObject.layer = 0x10;
			}
		}
		
		this.powerupRects = new Rect[Constants.PowerupInventorySize];
		
		// Five fixed slots come first (left, right, two jump, pause) and the powerup slots
		// follow, so powerup i lives at graphics[i+5]. The stages switch them on and off either
		// way; without guitextures they sit on inactive objects and draw nothing.
		graphics = new GUITexture[powerupRects.Length+5];
		// Each slot gets its own GameObject, tinted at half the bike colour.
		for(int i = 0; i < graphics.Length; i++)
		{
			graphics[i] = (GUITexture)new GameObject().AddComponent(typeof(GUITexture));
			// At zero scale a GUITexture's size and position come from pixelInset alone, which
			// UpdateControlRects sets.
			graphics[i].transform.localScale = Vector3.zero;
			graphics[i].name = "UIBtn"+i;
			graphics[i].color = bikeScript.bikeColor * 0.5f;
			graphics[i].gameObject.layer = 0x10;
			graphics[i].gameObject.active = use_guitextures;
		}
		
		if(use_guitextures)
		{
			graphics[0].texture = left_arrow;
			graphics[1].texture = right_arrow;
			graphics[2].texture = jump_arrow;
			graphics[3].texture = jump_arrow;
			graphics[4].texture = pause;
		}
		
		// Started last because the coroutine indexes graphics straight away.
		StartCoroutine(Tutorial());
	}
	
	/// <summary>
	/// Runs every frame, so the buttons follow screen size changes; the rectangles are rebuilt from
	/// scratch each time, so the y flip below is applied only once.
	/// </summary>
	public void UpdateControlRects (int offset) 
	{
		int tutBtnWidth = 180;
		int powerupBtnWidth = 128;
		
		this.leftBtnRectTop = new Rect(0, Screen.height-tutBtnWidth*2, tutBtnWidth, tutBtnWidth);
		this.rightBtnRectTop = new Rect(Screen.width-tutBtnWidth, Screen.height-tutBtnWidth*2, tutBtnWidth, tutBtnWidth);
		this.leftBtnRectBot = new Rect(0, Screen.height-powerupBtnWidth-64, powerupBtnWidth, powerupBtnWidth);
		this.rightBtnRectBot = new Rect(Screen.width-powerupBtnWidth, Screen.height-powerupBtnWidth-64, powerupBtnWidth, powerupBtnWidth);
		this.pauseBtn = new Rect(Screen.width-256, Screen.height-128-32, 128, 128);
		
		if(use_guitextures)
		{
			graphics[0].pixelInset = leftBtnRectTop;
			graphics[1].pixelInset = rightBtnRectTop;
			graphics[2].pixelInset = leftBtnRectBot;
			graphics[3].pixelInset = rightBtnRectBot;
			graphics[4].pixelInset = pauseBtn;
		}
		
		for(int i = 0; i < powerupRects.Length; i++)
		{
			// Slots 0 to 3 run along the bottom left at x = 8, 72, 136, 200; slot 4 sits at
			// width-64, slot 5 at width-128, filling leftwards from the right edge.
			powerupRects[i] = new Rect(((i < 4) ? (8+64*i) : (Screen.width-64*(i-3))), (Screen.height-64), (64), (64));
			if(use_guitextures)
				graphics[i+5].pixelInset = powerupRects[i];
		}
		
		if(use_guitextures)
		{
			for(int i = 0; i < graphics.Length; i++)
			{
				// GUITextures are in window coordinates, which have 0,0 in the top left as opposed to bottom left
				float ymod = Screen.height-graphics[i].pixelInset.y-graphics[i].pixelInset.height;
				Rect r = graphics[i].pixelInset;
				r.y = ymod;
				graphics[i].pixelInset = r;
			}
		}
	}
	
	/// <summary>
	/// Keyboard controls for the tutorial bike. Turns set the same progress flags the touch buttons
	/// set.
	/// </summary>
	public void ControlBike()
	{	
		//Control Left
		if(leftControl)
		{
			// The latch makes one press give one turn; the next turn needs a release first.
			if(Input.GetButtonUp("P2Left"))
				leftControl = false;
		}
		else if(Input.GetButtonDown("P2Left"))
		{
			leftControl = true;
			turned_left = true;
			bikeScript.TurnLeft();
		}
		
		//Control Right
		if(rightControl)
		{
			if(Input.GetButtonUp("P2Right"))
				rightControl = false;
		}
		else if(Input.GetButtonDown("P2Right"))
		{
			rightControl = true;
			turned_right = true;
			bikeScript.TurnRight();
		}
		
		// A flipped bike gets separate jump and duck buttons sharing one latch; otherwise any
		// non-zero jump axis makes the bike jump on every frame it is held.
		if(bikeScript.flipped)
		{
			//Control Jumping
			if(heightControl)
			{
				if(Input.GetButtonUp("P2Jump"))
					heightControl = false;
				if(Input.GetButtonUp("P2Duck"))
					heightControl = false;
			}
			else
			{
				if(Input.GetButtonDown("P2Jump"))
				{
					heightControl = true;
					bikeScript.Jump();
				}
				if(Input.GetButtonDown("P2Duck"))
				{
					heightControl = true;
					bikeScript.Duck();
				}
			}
		}
		else
		{
			//Control Height
			if(Input.GetAxis("P2Jump") != 0)
			{
				bikeScript.Jump();
				jumped = true;
			}
		}
	}
	
	// Prevent strange disposing behavior similar to when at title screen
	void OnDisable()
	{
		// Before Start there are no graphics yet.
		for(int i = 0; graphics != null && i < graphics.Length; i++)
		{
			if(graphics[i] != null)
				graphics[i].enabled = false;
		}
	}
	
	/// <summary>
	/// Draws the OnGUI versions of the buttons when GUITextures are off, and handles the powerup
	/// slot icons either way. The GUI colour is saved first and restored at the end.
	/// </summary>
	private void DrawControls()
	{
		GUI.skin = guiSkin;
		Color oldColor = GUI.color;
		
		GUI.color = bikeScript.bikeColor;
		float fadeAmount = 1.0f;
		Color c = (GUI.color);
		c.a = fadeAmount;
		GUI.color = c;
		
		// Pause is drawn before the blown-up check, so it stays visible after the bike is
		// destroyed or disabled.
		if(!use_guitextures)
			GUI.DrawTexture(pauseBtn, pause);
		
		if(bikeScript.wasBlownUp || !bikeScript.enabled)
			return;
		
		if(!use_guitextures)
		{
			if(tutorial_turning)
			{
				GUI.DrawTexture(leftBtnRectTop, left_arrow);
				GUI.DrawTexture(rightBtnRectTop, right_arrow);
			}
			
			if(tutorial_jumping)
			{
				GUI.DrawTexture(leftBtnRectBot, jump_arrow);
				GUI.DrawTexture(rightBtnRectBot, jump_arrow);
			}
		}
		
		UsesPowerups usesPowerups = bikeScript.powerups;
		for(int i = 0; i < usesPowerups.holdingPowerups.Length && tutorial_powerups; i++)
		{
			if(usesPowerups.holdingPowerups[i] != null)
			{
				Color c2 = GUI.color;
				GUI.color = (usesPowerups.holdingPowerups[i].color.color);
				
				// The first frame a slot holds a powerup, its GUITexture is switched on and tinted
				// to half that powerup's colour; an empty slot switches it back off, so the next
				// pickup tints it again.
				if(use_guitextures && !graphics[i+5].enabled)
				{
					graphics[i+5].enabled = true;
					graphics[i+5].color = GUI.color * 0.5f;
					graphics[i+5].texture = powerup;
				}
				else
					GUI.DrawTexture(powerupRects[i], powerup);
				
				GUI.color = c2;
			}
			else if(use_guitextures)
			{
				graphics[i+5].enabled = false;
			}
		}
		
		GUI.color = oldColor;
	}
	
	/// <summary>
	/// Touch input for the tutorial bike; the tutorial flags decide which buttons take effect.
	/// </summary>
	public void PollControls()
	{
		// Pause is handled before the blown-up check, so it works even when steering does not.
		if(iOSButton(pauseBtn))
			((GameModerator)GameObject.Find("Moderator").GetComponent(typeof(GameModerator))).pause = true;
		
		if(bikeScript.wasBlownUp)
			return;
		
		if(iOSButton(leftBtnRectTop) && tutorial_turning)
		{
			bikeScript.TurnLeft();
			turned_left = true;
		}
		if(iOSButton(rightBtnRectTop) && tutorial_turning)
		{
			bikeScript.TurnRight();
			turned_right = true;
		}
		if((iOSButton(leftBtnRectBot) || iOSButton(rightBtnRectBot)))
		{
			if(tutorial_jumping)
			{
				bikeScript.Jump();
				jumped = true;
			}
		}
		
		UsesPowerups usesPowerups = bikeScript.powerups;
		for(int i = 0; i < usesPowerups.holdingPowerups.Length && tutorial_powerups; i++)
		{
			if(usesPowerups.holdingPowerups[i] != null)
			{
				// Number keys 1, 2, 3 and so on also fire slots 0, 1, 2 and so on.
				if(iOSButton(powerupRects[i]) || Input.GetKey((i+1).ToString()))
				{
					usesPowerups.triggerPowerUp(i);
					// At most one powerup is triggered per frame.
					break;
				}
			}
		}
	}
	
	public void OnGUI() 
	{
		if(draw_iOS_controls && Time.timeScale > 0)
			DrawControls();
		TutorialText();
	}
	
	/// <summary>
	/// Rectangles are rebuilt before PollControls so touches are tested against this frame's
	/// layout; bike input is skipped while paused.
	/// </summary>
	public void Update()
	{
		if(Time.timeScale > 0)
			ControlBike();
		UpdateControlRects(!is_on_top ? 64 : 384);
		if(draw_iOS_controls && Time.timeScale > 0)
			PollControls();
	}
	
	/// <summary>
	/// Touch positions have their origin at the bottom left, so y is flipped to match the top-left
	/// GUI rectangles. Only touches in their Began phase count, so one touch presses once.
	/// </summary>
	public bool iOSButton(Rect area)
	{
		if(Input.touches.Length > 0)
		{
			foreach(Touch t in Input.touches)
			{
				// Ensure that screen space equilavents match
				if(area.Contains(new Vector2(t.position.x, Screen.height-t.position.y)) && t.phase == TouchPhase.Began)
				{
					Debug.Log(t.position);
					return true;
				}
			}
		}
		
		return false;
	}
	
	public void TutorialText()
	{
		// A 500 by 100 box centred slightly above the screen middle; nothing is drawn outside
		// tutorial mode, after the run ends, or while paused.
		Rect r = new Rect(Screen.width/2-250, Screen.height/2-150, 500, 100);
		if(Loader.tutorialMode &&
			tutorial_stage != -1 &&
			Time.timeScale > 0)
			GUI.Label(r, tutorial_text[tutorial_stage]);
	}
}
