using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class BikeScript : MonoBehaviour
{

	//Constants;
	[System.NonSerialized] static public float bikeBaseMaximumSpeed = 55.5f;
	[System.NonSerialized] static public float bikeBaseAcceleration = 4.0f * 0.95f; 
	[System.NonSerialized] static public float wallAccelerationBonusMaximumDistance = 3.6f;
	[System.NonSerialized] static public float wallAccelerationBonusIncrement = 1.2f * 4.0f;
	[System.NonSerialized] static public float bikeScaleX = 0.35f;
	[System.NonSerialized] static public float bikeScaleY = 0.35f;
	[System.NonSerialized] static public float bikeScaleZ = 0.35f;
	[System.NonSerialized] static public float bikeBoxSizeX = 2.1f;
	[System.NonSerialized] static public float bikeBoxSizeY = 0.8f * 6.0f;
	[System.NonSerialized] static public float bikeBoxSizeZ = 5.2f; 
	[System.NonSerialized] static public float wallAlpha = 0.44f;
	[System.NonSerialized] static public Vector3 forwardVector = new Vector3( 0, 0, 1 );			//shortcut, never need to recalculate these
	[System.NonSerialized] static public Vector3 rightVector = new Vector3( 1, 0, 0 );				//same here...
	[System.NonSerialized] static public Vector3 upVector = new Vector3( 0, 1, 0 );
	[System.NonSerialized] static public float floorFactor = 0.45f;
	
	[System.NonSerialized] static float bumpSpeed = 6.9444447f;
	
	[System.NonSerialized] static public float arenaWallBonusFactor = 0.4f; // reduce wall acceleration by this when near an arena wall
	
	public string bikeName = "White"; // these names correspond to the keys in the colormap on GameModerator
	public string layerName = string.Empty;
	public string playerName = string.Empty; // this will be the player's name
	private float dragFactor = 0.0f;
	public float speed;
	private float bikeAcceleration = 0.0f;
	private bool powered;
	public bool jumping;
	private float jumpingHeight = 0.0f;
	private float originalHeight;
	private float jumpingSpeed = 27.2f;
	[System.NonSerialized]
	public static float maxJumpHeight;
	private float verticalSpeed;
	private float bikeGravity;

	public AudioClip jumpSound;
	public AudioClip bigJumpSound;
	public AudioClip turnSound;
	public AudioClip powerDownSound;
	public AudioClip accelerateSound;
	public AudioClip crashSound;
	public AudioClip ghostSound;
	public AudioClip powerUpBulletTime;
	public AudioSource audioSource;
	public GameObject wall;
	public GameObject currentWall;
	private GameObject previousWall;
	public Color bikeColor;
	public Color trailColor;
	
	private float minTurnDistance;
	private float distanceSinceLastTurn;
	
	public Material wallMaterial;
	public Material ghostedMaterial;
	public Material wallGhostMaterial;
	
	private WallScript currentWallScript;
	
	public Explosion explosion;
	
	public GameObject fireTrailPrefab;
	
	public GameObject flash;
	
	private bool turnLeft;
	private bool turnRight;
	public InfluenceMap influenceMap;
	public ObstacleDetector obstacleDetector;
	public float deathInfluence = 10.0f;
	
	//Lightning effect stuff
	public GameObject bolt;
	private LightningBolt leftBoltScript;
	private LightningBolt rightBoltScript;
	
	//Powerup stuff
	public UsesPowerups powerups;
	public Color lastColor;
	
	public Camera bikeCam;
	
	//CameraEffects used to tell the camera's field of vision when to change
	private CameraEffects cameraEffects;
	
	public bool falling; //Bike is currently falling due to a gap
	private bool alreadyCrashed;
	public float wallHoleSize = 5f;
	
	public bool wasBlownUp;
	public float lavaEndurance = 3f;
	public Explosion lavaSparks;
	private float remainingLavaTime = 3f;
	public bool onLava;
	public bool onSand;
	public bool onIce;
	
	//The player's coin powerup status.
	//Probably should not have been put here but can immediately update the screen through GameMode :/
	public int numCoinsCollected; // the number of coins the player has collected
	public AudioClip coinCollectionSound;
	
	public float minDuckDistance; // the minimum distance ahead you have to be before you can duck/jump
	public bool flipped;
	public float flipped_dy = 2.0f;
	//Sets materials to new instances of themselves, to avoid one bike's wall changing others.
	//This occured as 'multiplayer', only runs once on start.
	public bool materialsSet;
	
	//Scorekeeping
	public ScoreManager scoreManager;
	private bool isAlive;
	
	public BikeScript() {
		dragFactor = 0.0f;
		bikeAcceleration = 0.0f;
	}
	
	public void Awake()
	{
		
		//Don't jump to walls above view
		maxJumpHeight = WallScript.wallHeight * 1.4f;
		SetJumpingSpeed(jumpingSpeed);
		
		//Set final lightning bolt targets
		
		GameObject leftBolt = (GameObject)Instantiate(bolt, BikeLeftRear(), transform.rotation);
		leftBolt.transform.parent = transform; //Track rear of bike
		leftBoltScript = leftBolt.GetComponent(typeof(LightningBolt)) as LightningBolt;
		leftBoltScript.target = transform.position;

		GameObject rightBolt = (GameObject)Instantiate(bolt, BikeRightRear(), transform.rotation);
		rightBolt.transform.parent = transform; //Track rear of bike
		rightBoltScript = rightBolt.GetComponent(typeof(LightningBolt)) as LightningBolt;
		rightBoltScript.target = transform.position;
		
		// A turn needs at least 55% of the bike's width of travel since the last one.
		minTurnDistance = Width() * 0.55f;
	}
	
	public void Start()	{
		powered = true;
		transform.localScale = new Vector3(bikeScaleX, bikeScaleY, bikeScaleZ);
		originalHeight = transform.position.y;
		if (this.dragFactor == 0.0f) {
			SetSpeedParameters(bikeBaseAcceleration, bikeBaseMaximumSpeed);
		}
		bikeColor = HashtableUtils.GetColor(GameModerator.colorMap, bikeName);
		trailColor = bikeColor * 0.5f;
		trailColor.a = 1;
		if (layerName == null || layerName == string.Empty) {
			layerName = bikeName;
		}
		gameObject.layer = HashtableUtils.GetInt(GameModerator.layerMap, layerName);
		lastColor = trailColor; //Powerup color components
		
		previousWall = null;
		
		SetMaterials();
		
		CreateNewWall();
		
		speed = 0.0f;
		
		turnLeft = false;
		turnRight = false;
		jumping = false;
		jumpingHeight = 0.0f;
		verticalSpeed = 0.0f;
		
		influenceMap = (InfluenceMap)FindObjectOfType(typeof(InfluenceMap));
		
		isAlive = true;
	}
	
	//Accepts two bike's acceleration and drag factor values. Then calculates the maximum speed.
	public void SetSpeedParameters(float acceleration, float maxSpeed) {
		// The clamp keeps maxSpeed squared above zero, so dragFactor stays finite.
		if (maxSpeed < 0.01) maxSpeed = 0.01f;
		bikeAcceleration = acceleration;
		//Prevent divide-by-zero.
		dragFactor = (bikeAcceleration / (maxSpeed * maxSpeed));
	}
	
	//If for some reason, you want to know the maximum speed, this calculates (but doesn't store) it
	public float CalculateMaxSpeed() {
		// A zero drag would divide by zero, so 0.01 stands in. That only changes the value
		// returned here.
		float checkDrag = this.dragFactor > 0.0f ? this.dragFactor : 0.01f;
		return Mathf.Sqrt(this.bikeAcceleration / checkDrag);
	}
	
	//Sets frame-by-frame height
	public void SetJumpingSpeed(float newJumpSpeed) {
		jumpingSpeed = newJumpSpeed;
		// Gravity is chosen so a jump launched at jumpingSpeed peaks at maxJumpHeight, using v^2 =
		// 2*g*h. maxJumpHeight must be set before this runs, which is why Awake assigns it first.
		bikeGravity = -((jumpingSpeed * jumpingSpeed) / (2.0f * maxJumpHeight));
	}
	
	public float JumpingSpeed() {
		return jumpingSpeed;
	}
	
	public bool IsAlive() {
		return isAlive;
	}
	
	//Changes walls into dictated materials (requires instantiating, as we've been given materials, not instances thereof)
	private void SetMaterials()
	{
		wallMaterial 			= (Material)Instantiate(wallMaterial); //Can't be static, not sure why
		wallGhostMaterial 		= (Material)Instantiate(wallGhostMaterial);
		//We're guaranteed different colors so we
		//don't have to reset wall colors to reflect this, we set them below:
		ChangeWallColor(trailColor);
		materialsSet = true;
	}
	
	public void Update()
	{
		UpdateAcceleration();
		
		UpdateSand();
		
		//Get *this* frame's speed
		speed = IntegrateSpeed(Time.deltaTime);
		
		//Can't drive backwards.
		if (speed < 0) { 
			// A negative result is clamped to a small forward speed rather than zero. A NaN result
			// skips the rest of the frame.
			speed = 0.1f;
		}
		else if (float.IsNaN(speed)) {
			//Glitch from freeze
			return;
		}
		
		float distance = speed * Time.deltaTime;
		
		//Cap maximum distance traveled (too high and collisions misbehave)
		if (distance > 0.01 && distance < 10000)
			transform.Translate(forwardVector * distance);
		
		//When we're not jumping, our wall should be built at ground level.
		if (!jumping)
		{
			if (currentWall != null && !wasBlownUp && !onLava) {
				// Only the host grows the wall. Clients get its length through
				// OnSerializeNetworkView.
				if (!Network.isClient) {
					if (distance > 0) { 
						currentWallScript.ChangeLength(distance);
					}
				}
				
				//Control wall height...
				if (previousWall != null) {
					// The new segment copies the height of the one before it, so a size change
					// carries on after a turn.
					currentWallScript.ChangeSize(previousWall.transform.localScale.y);
				}
			}
			if (falling) {
				// Falling reuses the jump path with no upward speed, so gravity pulls the bike
				// down.
				jumping = true; //Set to jump anyways, 0 height
			}
		}
		else
		{
			//We're still stretching the wall better late than never
			if (currentWall != null && !wasBlownUp && !onLava) {
				if (!Network.isClient) {
					currentWallScript = currentWall.GetComponent(typeof(WallScript)) as WallScript;
					currentWallScript.ChangeLength(distance);
				}
			}
			
			JumpUpdate();
		}
		
		//Avoids looping uselessly/irresponsibly many imbedded walls in a single move
		distanceSinceLastTurn += distance;
		
		if (bikeCam != null)
		{
			if (cameraEffects == null)
				cameraEffects = bikeCam.gameObject.GetComponent<CameraEffects>();
			
			if (wasBlownUp)
				cameraEffects.SetFOV(0.1f);
			else
				cameraEffects.SetFOV(speed);
		}
	}
	
	public void JumpUpdate()
	{		
		float deltaTime = Time.deltaTime;
		// Exact position step for constant gravity over one frame, with the velocity from the
		// start of the frame. verticalSpeed is advanced afterwards.
		jumpingHeight += verticalSpeed * deltaTime + deltaTime * deltaTime * (bikeGravity / 2.0f);
		// Landing is skipped while falling, so a bike over a gap keeps dropping below its original
		// height and never lands.
		if (jumpingHeight <= 0 && !falling) {
			jumping = false;
			jumpingHeight = 0.0f;
			verticalSpeed = 0.0f;
			
			float altitude = this.originalHeight;
			Vector3 pos = transform.position;
			pos.y = altitude;
			transform.position = pos;
			
		}
		else {
			verticalSpeed += bikeGravity * deltaTime;
			float altitude = this.originalHeight + jumpingHeight;
			Vector3 pos = transform.position;
			pos.y = altitude;
			transform.position = pos;
		}
	}
	
	public void LateUpdate()
	{
		//turnLeft, turnRight are sometimes false even though the bike is turning left or right
		//such as when an AI changes lanes programmatically. This does not appear to break anything though.
		
		if (turnLeft) {
			// A turn requested in mid-air is dropped, not saved for landing, because the flag is
			// cleared either way.
			if (!jumping) { 
				RotateLeft();
			}
			turnLeft = false;
		}
		
		if (turnRight) {
			if (!jumping) {
				RotateRight();
			}
			turnRight = false;		
		}
		
		UpdateLava();
	}
	
	public void CreateNewWall() {
		// Only the host decides where a wall is placed. The server sends the same point and
		// rotation to everyone else, so the wall chains match on all machines.
		if (!Network.isClient) {
			Vector3 point = RotationFixedPoint();
			Quaternion rotation = transform.rotation;
			LocalCreateNewWall(point,rotation);
			if (Network.isServer) {
				networkView.RPC("LocalCreateNewWall", RPCMode.Others, point, rotation);
			}
		}
	}
	
	[RPC]
	public void LocalCreateNewWall(Vector3 point, Quaternion rotation) {
		if (gameObject.active) {
			StartCoroutine(LocalCreateNewWall_Coroutine(point,rotation));
		}
	}
	
	/// <summary>
	/// The segment that is ending is moved to the wall layer when the next one starts. The segment
	/// the bike is still pulling is not changed yet.
	/// </summary>
	IEnumerator LocalCreateNewWall_Coroutine(Vector3 point, Quaternion rotation) {
		if (wasBlownUp) yield break;
		WallScript script;
		if (previousWall) {
			script = previousWall.GetComponent(typeof(WallScript)) as WallScript;
			script.SetToWallLayer();
		}
		if (currentWall)
			previousWall = currentWall;
		
		currentWall = Instantiate(wall, point, rotation) as GameObject;
		currentWall.layer = gameObject.layer;
		
		//Wait for client to load material
		while (Network.isClient && !materialsSet) {
			yield return null;
		}

		currentWall.renderer.material = powerups.IsGhosted() ? ghostedMaterial : wallMaterial;
		
		script = currentWall.GetComponent<WallScript>();
		
		//Give wall a lifespan
		script.lifeSpan			= AySingleton<GameMode>.instance.CalculateWallLifeSpan(this);
		//Instance wall ghost
		script.ghost.renderer.material	= wallGhostMaterial;
		
		//Set ancestor
		script.SetPredecessor(previousWall);
		script.owner			= this;
		script.wallPrefab = 	this.wall;
		currentWallScript = script; //for ease of converting other stuff
	}
	
	public WallScript CurrentWallScript() {
		return currentWall == null ? null : currentWall.GetComponent(typeof(WallScript)) as WallScript;
	}
	
	//Rotate direction of bike
	private void RotateLeft()
	{
			if (distanceSinceLastTurn >= minTurnDistance && !wasBlownUp) {
				Vector3 point = RotationFixedPoint();
				// Rotating around a point behind the centre keeps the new wall segment's start
				// joined to the old segment's end.
				transform.RotateAround(point, Vector3.up, -90f);
				
				if (!onLava)
					CreateNewWall();
				audioSource.PlayOneShot(turnSound);
				
				distanceSinceLastTurn = 0.0f;
			}
	}
	
	private void RotateRight()
	{
			if (distanceSinceLastTurn >= minTurnDistance && !wasBlownUp) {
				Vector3 point = RotationFixedPoint();
				transform.RotateAround(point, Vector3.up, 90f);
				
				if (!onLava)
					CreateNewWall();
				audioSource.PlayOneShot(turnSound);
				
				distanceSinceLastTurn = 0.0f;
			}
	}
	
	[RPC]
	public void TurnLeft() {
		// Clients never run a turn themselves. They ask the server, which sends its own position,
		// rotation and speed so every copy turns from the same spot.
		if (!Network.isClient) {
			DoTurnLeft(transform.position, transform.rotation, speed);
			if (Network.isServer) {
				networkView.RPC("DoTurnLeft", RPCMode.Others, transform.position, transform.rotation, speed);
			}
		}
		else {
			networkView.RPC("TurnLeft",RPCMode.Server);
		}
	}
	
	[RPC]
	public void DoTurnLeft(Vector3 position, Quaternion rot, float spd) {
		transform.position = position;
		transform.rotation = rot;
		speed = spd;
		// An unpowered bike can still turn while it moves faster than bumpSpeed.
		turnLeft = powered || (speed > bumpSpeed);
	}
	
	[RPC]
	public void TurnRight() {
		if (!Network.isClient) {
			DoTurnRight(transform.position, transform.rotation, speed);
			if (Network.isServer) {
				networkView.RPC("DoTurnRight", RPCMode.Others, transform.position, transform.rotation, speed);
			}
		}
		else {
			networkView.RPC("TurnRight",RPCMode.Server);
		}
	}
	
	[RPC]
	public void DoTurnRight(Vector3 position, Quaternion rot, float spd) {
		transform.position = position;
		transform.rotation = rot;
		speed = spd;
		turnRight = powered || (speed > bumpSpeed);
	}
	
	[RPC]
	public void Jump()
	{
		if (!Network.isClient) {
			DoJump(transform.position, transform.rotation, speed);
			if (Network.isServer) {
				networkView.RPC("DoJump", RPCMode.Others, transform.position, transform.rotation, speed);
			}
		}
		else {
			networkView.RPC("Jump",RPCMode.Server);
		}
	}
	
	[RPC]
	public void DoJump(Vector3 position, Quaternion rot, float spd) {
		transform.position = position;
		transform.rotation = rot;
		speed = spd;
		if (!jumping && powered) {
			
			if (flipped) {
				FlippedJump();
				audioSource.PlayOneShot(bigJumpSound);
			}
			else {
			
				jumping = true;
				verticalSpeed = jumpingSpeed;
				
				audioSource.PlayOneShot(jumpSound);
				
				//The lava effect reduces speed to give long slow jumps.
				if (onLava) {
					verticalSpeed *= 0.65f;
				}
				
				if (powerups.HasJumpBonus()) {
	
					verticalSpeed += powerups.currentPowerup.jumpBonus;
					
					audioSource.PlayOneShot(bigJumpSound);
					
					//Show the flash!
					GameObject flashAnim = (GameObject)Instantiate(flash, transform.position, transform.rotation);
					flashAnim.transform.parent = transform; //track our position
					
					//And animate the camera too, cause it's cool...
					CameraScript[] cams = (CameraScript[])FindObjectsOfType(typeof(CameraScript));
					for (int i = 0; i < cams.Length; i++) {
						CameraScript camera = cams[i];
						
						if (camera.target == gameObject) {
							camera.jumping = true;
						}
					}
				}
			}
		}
	}
	
	//Creates explosion style sparks
	public void MakeSparks() {
		
		//Too much frequency causes FPS to be like 20....
		if (Time.frameCount % 2 == 0) {
			Explosion sparks = (Explosion)Instantiate(lavaSparks,transform.position,transform.rotation);
			
			//Move in our direction, simulate collision
			sparks.movingVelocity += BikeForwardDirection() * speed;
			sparks.explodeSound = onLava;
			
			sparks.renderer.material.SetColor("_TintColor", trailColor);
		}
	}

	public void UpdateLava() {
		
		if (onLava && !powerups.IsGhosted()) {
			remainingLavaTime -= Time.deltaTime;
			// On lava, endurance drains at one unit per second. Off lava, it comes back at half
			// that rate, up to lavaEndurance. Ghosting pauses the drain.
			if (remainingLavaTime <= 0) {
				//Bike takes continuous damage
				BlowUp(-1);
			}
		}
		else if (remainingLavaTime < lavaEndurance) {
			remainingLavaTime += 0.5f*Time.deltaTime;
		}
		
		// Sparks appear only while endurance is below full, and only in alternate tenths of its
		// value. That makes them blink faster as lava time runs out.
		if (Time.deltaTime != 0.0f && remainingLavaTime < lavaEndurance && Mathf.FloorToInt(remainingLavaTime * 10) % 2 == 0)
			MakeSparks();

	}
	
	public void UpdateSand() {		
		//Adjust speed inside sand
		const float sandConstant = 10f;
		// The effect grows with speed, reaching its full size at base maximum speed. A stopped
		// bike feels no sand or ice.
		float speedFactor = Mathf.Clamp(speed/bikeBaseMaximumSpeed, 0f, 1.0f);
		
		if (onSand) {
			bikeAcceleration -= sandConstant * speedFactor;
		}
		//Faster for ice
		if (onIce) {
			bikeAcceleration += sandConstant * speedFactor;
			
		}
	}
	
	public void OnTriggerExit(Collider obj) {
		bool ghosted = powerups.IsGhosted();
		if (obj.tag == "Lava") {
			// While ghosted, leaving a surface clears its flag only if the flag was set. On lava
			// it also starts a new wall, since lava stopped the old one.
			if (onLava || !ghosted) {
				onLava = false;
				CreateNewWall();
				
				Debug.Log("Off the lava!");
				
				//Simulate the Ghost material effect with a sound only.
				audioSource.PlayOneShot(ghostSound);
				
				//Show the flash!
				Instantiate(flash, transform.position,transform.rotation);
				return;
			}
		}
		if (obj.tag == "Sand") {
			if (onSand || !ghosted) {
				onSand = false;
			}
		}
		if (obj.tag == "Ice") {
			if (onIce || !ghosted) {
				onIce = false;
			}
		}
		// Forcefield deaths are decided only offline or on the server. BlowUp then passes the
		// death to clients.
		if (Network.peerType == NetworkPeerType.Disconnected || Network.isServer) {
			if (obj.tag == "Forcefield" && !ghosted) {
				Forcefield forcefield = (Forcefield)obj.GetComponent(typeof(Forcefield));
				if (forcefield == null || forcefield.forcefieldOn) {
					BlowUp(-1);
				}
			}
		}
	}
	
	public void OnTriggerEnter(Collider obj) {
		
		Debug.Log(this.bikeName + " collided with: " + obj.tag);
		
		//Powerup isn't ghosted AND whatever we collid with will kill us
		bool ghosted = powerups.IsGhosted();
		
		if (obj.tag == "Lava" && !ghosted) {
			onLava = true;
			Debug.Log ("On the lava!");
			
			//Set initial sparks to give player a heads up of lava!
			MakeSparks();
			
			audioSource.PlayOneShot(ghostSound);
			
			//Show the flash!
			Instantiate(flash, transform.position,transform.rotation);
		}
		else if (obj.tag == "Sand" && !ghosted) {
			onSand = true;
			Debug.Log ("On sand!");
		}
		else if (obj.tag == "Ice" && !ghosted) {
			onIce = true;
			Debug.Log ("On ice!");
		}
		else if (!Network.isClient) {
			//Client bikes are only controlled through network messages.
			/*-------------------------------------------------
			Collectible Items
			 *-------------------------------------------------*/
			
			//Always check these even if already crashed
			if (obj.tag == "TriggersFall") { //Gaps
				
				Fall ();
				if (Network.isServer) {
					networkView.RPC("Fall",RPCMode.OthersBuffered);
				}
			}
			
			// Gap checks above run even after a crash. Everything below runs only once.
			if (alreadyCrashed) return; //No collision problems if we've already run this once
			
			if (obj.tag == "Powerup")
			{
				Powerup powerup = obj.GetComponent<Powerup>();
				powerup.PowerupAction(this);
			}
			else if (obj.tag == "Flip") {
				Flip();
			}
			else if (obj.tag == "Coin") {
				if (GameModerator.GetInstance().firstPlayerInfo.bikeScript == this) { // only change the display for player 1
					this.numCoinsCollected++;
					
					Destroy(obj.gameObject);
					audioSource.PlayOneShot(coinCollectionSound); // also play a sound so the player knows he got the powerup
					GameModerator.GetInstance().killIndicatorAnimator.StartAnimation(bikeName,string.Empty,1000f);
				}
			}
			
			/*-------------------------------------------------
			 *Collisions with bikes/walks
			 *-------------------------------------------------*/
		  else {
			if (obj.tag == "Forcefield" || obj.tag == "Objective") { 
				//Do nothing
				return;
			}
			else if (obj.tag == "Player" && obj.transform.rotation == transform.rotation) {
				//So you can leave a ring around
				MakeSparks();
				
			} else if (powerups.IsGhosted() && obj.tag != "Death") { //Ghost, something like a player, etc.
				audioSource.PlayOneShot(ghostSound);
				Instantiate(flash, transform.position + BikeForwardDirection() * 2, transform.rotation);
				return;
			} else {
				if (obj.tag == bikeName + "Projectile") {
					return;
				}
	
				//We crash, if we're not having a day off with powerups!
				if (powerups.IsUsingPowerup() && !powerups.IsJuggernaut()) {
					alreadyCrashed = true;
				}
			}
			
			
			//Not sure if this is actually needed
			if (!powered && speed < bumpSpeed) {
				//Minimal acceleration while bumping into things
				speed = 0.01f;
			}
			
			//We're hitting a wall
			else
			{
				Debug.Log("collided with wall");
				
				WallScript wallScript = (currentWall == null) ? null : currentWall.GetComponent<WallScript>();
				WallScript otherWall = obj.gameObject.GetComponent(typeof(WallScript)) as WallScript;
				//Check if it touches arena walls (Boulder Dash)
				if ( (obj.tag != "Arena Wall" || obj.tag == "Walls") && (wasBlownUp || speed > 70 || (otherWall != null && otherWall.IsFading())) 
					&& remainingLavaTime > 0 || powerups.IsJuggernaut()) {
					
					//Only set off other walls if we're NOT a juggernaut
					//Pathetic if/else logic
					if (!powerups.IsJuggernaut()) {
						// Going through a fading wall costs nothing. Any other break-through
						// starts the delayed explosion.
						if (otherWall == null || !otherWall.IsFading()) {
							//oily makes bikes crash multiple times per node. There must be a better design for detecting this.
							BlowUpDelayed(wallScript);
						}
					}
					
					//Destroy wall (im)properly
					if (otherWall != null) {
						otherWall.Split(transform.position, wallHoleSize);

						Color color = (otherWall.owner != null) ? otherWall.owner.BikeColor() : otherWall.renderer.material.color;
						breakWall( color.r, color.g, color.b, color.a);
						if (Network.isServer) {
							networkView.RPC("breakWall", RPCMode.Others, color.r, color.g, color.b, color.a);
						}
					}
				}
				else
				{					
					KillTracker killTracker = GetComponent<KillTracker>();
					if (killTracker != null)
						killTracker.DeathCollision(obj);
					
					BlowUp(1);
				}
			}
		  }
		}

	}
	
	[RPC]
	public void breakWall(float r, float g, float b, float a) {
		GameObject burstEmitter = (GameObject)Instantiate(fireTrailPrefab);
		((FireTrail)burstEmitter.GetComponent(typeof(FireTrail))).BeginTrail(null,1f,new Color(r,g,b,a),true);
		burstEmitter.particleEmitter.rndVelocity = new Vector3(5,5,5);
		burstEmitter.particleEmitter.maxEnergy = 5;
		burstEmitter.transform.position = transform.position;
		
		if (audioSource.enabled)
			audioSource.PlayOneShot(crashSound);
		
		//Show the flash!
		Instantiate(flash, transform.position + BikeForwardDirection() * 2, transform.rotation);
	}
	
	[RPC]
	public void Fall() { //Different from 'Blowup' since we cannot control it, and it cannot control us
		
		WallScript wallScript = (currentWall == null) ? null : currentWall.GetComponent(typeof(WallScript)) as WallScript;
		
		//In theory we never have to 'un-fall'. We just fall forever.
		falling = true;
		
		if (wallScript) wallScript.StartFading();
		
		//Set ancestor
		if (previousWall) {
			WallScript tempWallScript = (previousWall.GetComponent(typeof(WallScript)) as WallScript);
			
			//It's no longer solid
			tempWallScript.SetToWallLayer();
		}
		
		
		//Any wall is a ghost wall
		currentWall = null;
	}
	
	private void BlowUpDelayed(WallScript wallScript) {
		if (!wasBlownUp) { //Prevent multiple calls
			
			//Borrow line that will make upcoming walls just a tiny bit of lava (to reduce system calls, and control interaction)
			onLava = true;
			remainingLavaTime = 0.5f;
			speed *= 0.8f;
			
			wasBlownUp = true;
			
			//END wall now, have it be a ghost wall (to give the explosion a bit more time)
			if (wallScript != null)
				wallScript.StartFading();
			
			//Start off sparks for new lava
			MakeSparks();
		}
	}
	
	[RPC]
	public void BlowUp(int kickBackSign) {
		// The server sends the explosion to the others with buffering, so players who join later
		// also see the bike dead.
		if(Network.isServer) {
			networkView.RPC("BlowUp",RPCMode.OthersBuffered,kickBackSign);
		}
		
		WallScript wallScript = (currentWall != null) ? currentWall.GetComponent(typeof(WallScript)) as WallScript : null;
		
		Explosion explosionAnim = (Explosion)Instantiate(explosion, transform.position,transform.rotation);
		explosionAnim.renderer.material.SetColor("_TintColor", trailColor); // match the explosion to the trail so the player can tell who it was who crashed
		Explosion animScript = (Explosion)explosionAnim.GetComponent(typeof(Explosion));
		animScript.movingVelocity = BikeForwardDirection() * speed;
		animScript.kickBackSign = kickBackSign;
		
		//Bike "dead"...
		if (wallScript != null) {
			wallScript.StartFading();
		}
		
		//Kill bike.
		//hide it and keep track of it.
		isAlive = false;

		SendDeathMessage();

		Component[] renderers = gameObject.GetComponentsInChildren( typeof(Renderer) );
		for ( int i = 0; i < renderers.Length; i++ ){
			(renderers[i] as Renderer).enabled = false;
		}
		
		Component[] audioSources = gameObject.GetComponentsInChildren( typeof(AudioSource) );
		for ( int i = 0; i < audioSources.Length; i++ ){
			(audioSources[i] as AudioSource).enabled = false;
		}

		collider.enabled = false;
		// isAlive is cleared and the death is reported before the object is turned off.
		gameObject.active = false;

		//So no one can see...
		if (bikeCam != null) {
			CameraScript camScript = (CameraScript)bikeCam.GetComponent(typeof(CameraScript));
			camScript.target = null;
		}
	}
	
	private void SendDeathMessage() {
		KillTracker killTracker = GetComponent<KillTracker>();
		if (killTracker != null) {
			killTracker.OnDeath();
		}
		
		GameModerator gameModerator = (GameModerator)GameObject.Find("Moderator").GetComponent(typeof(GameModerator));
		gameModerator.BikeCrashed(this);
		
		//Alive == false...so we don't get bikes mistakenly teleporting to the first object?
		CameraScript[] cams = (CameraScript[])FindObjectsOfType(typeof(CameraScript));
		for (int i = 0; i < cams.Length; i++) {
			if (cams[i].target == this.gameObject) {
				CameraEffects effects = (CameraEffects)cams[i].gameObject.GetComponent(typeof(CameraEffects));
				effects.SetFOV(0);
			}
		}
		
		//Bonus influence map for bike dying
		if (influenceMap != null) {
			influenceMap.IncrementWeight(new Vector2(transform.position.x,transform.position.z),-deathInfluence);
		}
	}
	
	public void ChangeWallColor(Color trailColor) {
		
		//Update our 'lastColor'
		if (powerups.powerupStack.Count == 1) { //Bottom of powerups
			lastColor = this.trailColor;
		}
		
		this.trailColor = trailColor;
	
			//Wall colors
			wallMaterial.color = this.trailColor;
			wallMaterial.SetColor("_Emission",this.trailColor);
			
			wallGhostMaterial.color = this.trailColor;
			wallGhostMaterial.SetColor("_Emission",this.trailColor);
			
			WallScript[] walls = (WallScript[])FindObjectsOfType(typeof(WallScript));
			for (int i = 0; i < walls.Length; i++) {
				if (walls[i].owner == this) {
					walls[i].staticAnimation.StartStatic(0.5f);
				}
			}
	}
	
	public void ChangeWallSize(float scaleFactor) {
		WallScript[] walls = (WallScript[])FindObjectsOfType(typeof(WallScript));
		for (int i = 0; i < walls.Length; i++) {
			WallScript wall = walls[i];
			if (wall.owner == this) {
				wall.ChangeSize(scaleFactor);
				wall.staticAnimation.StartStatic(0.5f);
			}
		}
	}
	
	//Turn sideways
	public void Flip() {
		
		// Flipping turns the bike 90 degrees around its forward axis, one way to flip and the
		// other way to flip back. Afterwards, local right points up or down, which is why
		// FlippedJump and FlippedDuck move along Vector3.right.
		transform.Rotate(forwardVector,flipped ? -90.0f : 90.0f);

		CreateNewWall();
		flipped = !flipped;
		
		//Jump illusion for the player
		CameraScript[] cams = (CameraScript[])FindObjectsOfType(typeof(CameraScript));
		for (int i = 0; i < cams.Length; i++) {
			CameraScript camera = cams[i];
			if (camera.target == gameObject) camera.jumping = true;
		}
	}
	
	public void Duck() {
		if (flipped) {
			//Possible ground impact
			FlippedDuck();
		}
	}
	
	public void FlippedJump() {
		if (distanceSinceLastTurn >= minDuckDistance && !wasBlownUp) {
			transform.Translate(Vector3.right*flipped_dy);
			
			CreateNewWall();
							
			distanceSinceLastTurn = 0.0f;
		}
	}
	
	public void FlippedDuck() {
		if (distanceSinceLastTurn >= minDuckDistance && !wasBlownUp) {
			transform.Translate(-Vector3.right*flipped_dy);
			
			CreateNewWall();
							
			distanceSinceLastTurn = 0.0f;
		}
	}
	
	/// <summary>
	/// While powered, acceleration minus quadratic drag levels off where bikeAcceleration =
	/// drag*v^2. Unpowered, the result is never positive for speed &gt;= 0, so the bike only slows
	/// down.
	/// </summary>
	private float AccelerationFunction (float currentSpeed) {
		
		if (!powered) {
			//The drag equation must make the value always negative, so we can have a time profile for
			//the bike's speed AND use it for collisions
			return -3.0f * dragFactor * (Mathf.Pow (currentSpeed, 1.0f/2) + currentSpeed * 
				currentSpeed * currentSpeed);
		}
		else
			return bikeAcceleration - dragFactor * currentSpeed * currentSpeed;
	}
	
	public void PowerDown() {
		if (powered) {
			powered = false;
			audioSource.PlayOneShot( powerDownSound );
		}
	}
	
	//As we decide...hard-coded this for powerups
	public float AccelerationOutput() {
		return AccelerationFunction(speed);
	}
	
	private float IntegrateSpeed(float timeStep) {
		// Fourth-order Runge-Kutta over one frame. k1 to k4 are accelerations at the start, at the
		// midpoint twice, and at the end, weighted 1:2:2:1 and scaled by deltaTime/6.
		float 
		k1 = AccelerationFunction(speed),
		k2 = AccelerationFunction(speed + k1*timeStep*0.5f),
		k3 = AccelerationFunction(speed + k2*timeStep*0.5f),
		k4 = AccelerationFunction(speed + k3*timeStep);
		//X(n+1) = X(n) + (k1 + 2*(k2+k3) + k4)h/6;
		float integration = speed +  (k1 + 2*k2 + 2*k3 + k4) * (timeStep/6.0f);

		return integration;
	}
	
	//Activates walls, screw-ups
	private void UpdateAcceleration ()
	{
		if (jumping) {
			//Shut down lightning
			bikeAcceleration = 0f;
			RaycastHit hit = obstacleDetector.FloorRaycastHit();
			leftBoltScript.target = hit.point;
			leftBoltScript.EnableLight(0.0f);
			rightBoltScript.target = hit.point;
			rightBoltScript.EnableLight(0.0f);
		}
		else if (!powered) {
			bikeAcceleration = 0f;
			leftBoltScript.target = transform.position;
			leftBoltScript.DisableLight();
			rightBoltScript.target = transform.position;
			rightBoltScript.DisableLight();
		}
		
		else {
			
			float leftBonus;
			//Lightning effects are defined _every_ update cycle for consistency
			if (obstacleDetector.LeftObstacleDistance() <= wallAccelerationBonusMaximumDistance) {
				
				// Linear ramp: the full increment (4.8) when touching the obstacle, 0 at the
				// maximum distance 3.6. At 1.8 units it gives 2.4, or 0.96 if the obstacle is an
				// arena wall.
				leftBonus = (-wallAccelerationBonusIncrement / wallAccelerationBonusMaximumDistance)
						* obstacleDetector.LeftObstacleDistance() + wallAccelerationBonusIncrement;
				RaycastHit hit = obstacleDetector.LeftObstacleRaycastHit();
				if (hit.collider != null && hit.collider.tag == "Arena Wall")
					leftBonus *= arenaWallBonusFactor;
				leftBoltScript.target = hit.point;
				// The bolt's brightness is the bonus as a fraction of the full increment, so it
				// falls between 0 and 1.
				leftBoltScript.EnableLight(leftBonus / wallAccelerationBonusIncrement);
			}
			else {
				leftBonus = 0f;
				leftBoltScript.target = transform.position;
				leftBoltScript.DisableLight();
			}
			
			float rightBonus;
			if (obstacleDetector.RightObstacleDistance() <= wallAccelerationBonusMaximumDistance) {
				rightBonus = (-wallAccelerationBonusIncrement / wallAccelerationBonusMaximumDistance)
						* obstacleDetector.RightObstacleDistance() + wallAccelerationBonusIncrement;
				RaycastHit hit = obstacleDetector.RightObstacleRaycastHit();
				if (hit.collider != null && hit.collider.tag == "Arena Wall")
					rightBonus *= arenaWallBonusFactor;
				rightBoltScript.target = hit.point;
				rightBoltScript.EnableLight(rightBonus / wallAccelerationBonusIncrement);
			}
			else {
				rightBonus = 0f;
				rightBoltScript.target = transform.position;
				rightBoltScript.DisableLight();
			}
			
			// The wall bonus replaces the acceleration from scratch every frame. UpdateSand then
			// adjusts this value within the same frame, so sand and ice never build up over
			// frames.
			bikeAcceleration = bikeBaseAcceleration + leftBonus + rightBonus;
			
			//Other bonuses, powerups, etc.
			if (powerups.IsUsingPowerup()) {
	
				//Could just make this a 'bonus' as well? No need to clutter Powerup class...
				bikeAcceleration += powerups.currentPowerup.accelerationBonus;
			}
		}
	}

	public Color BikeColor() {
		return bikeColor;
	}

	public float Speed() {
		return speed;
	}

	public float Drag() {
		return dragFactor;
	}
	
	public static float Length() {
		return bikeBoxSizeZ * bikeScaleZ;
	}

	public static float Height() {
		// This returns the same value as Length(), not one based on Y.
		return bikeBoxSizeZ * bikeScaleZ;
		//Should be Y, but bug?
	}

	public static float Width() {
		return bikeBoxSizeX * bikeScaleX;
	}
	
	public Vector3 Velocity() {
		Vector3 forward = transform.TransformDirection(forwardVector);
		return forward * speed;
	}
	
	public bool Powered(){
		return powered;	
	}

	public Vector3 BikeFront(){
		return transform.TransformPoint( forwardVector * (bikeBoxSizeZ / 2) );		
	}
	
	public Vector3 BikeFrontFloor(){
		return transform.TransformPoint( forwardVector * (bikeBoxSizeZ / 2) 
				- upVector * (bikeBoxSizeY * floorFactor));		
	}
	
	public Vector3 BikeLeftFront(){		
		return transform.TransformPoint( forwardVector * (bikeBoxSizeZ / 2) - 
			rightVector * (bikeBoxSizeX / 2) );		
	}
	
	public Vector3 BikeRightFront(){		
		return transform.TransformPoint( forwardVector * (bikeBoxSizeZ / 2) + 
			rightVector * (bikeBoxSizeX / 2) );		
	}
	
	//Point at end for motorcycle driving
	public Vector3 BikeRear() {
		return transform.TransformPoint( -forwardVector * (bikeBoxSizeZ / 2));
	}
	
	public Vector3 BikeForwardDirection() {
		return transform.TransformDirection( forwardVector );
	}

	public Vector3 BikeLeftDirection() {
		return transform.TransformDirection( -rightVector );
	}
	
	public Vector3 BikeRightDirection() {
		return transform.TransformDirection( rightVector );
	}
	
	public Vector3 BikeRearDirection() {
		return transform.TransformDirection( -forwardVector);
	}
	
	public Vector3 BikeRightRear(){		
		return transform.TransformPoint( rightVector * (bikeBoxSizeX * 0.5f) 
				- forwardVector * (bikeBoxSizeZ * 0.5f) );		
	}
	
	//Are there any downsides to the declaration of directional vectors here?
	//e.g. should use 'transform.forward'
	//Or is this just an infuriating performance paranoia?
	public Vector3 BikeLeftRear(){		
		return transform.TransformPoint( -rightVector * (bikeBoxSizeX * 0.5f) 
				- forwardVector * (bikeBoxSizeZ * 0.5f) );		
	}
	
	public Vector3 BikeRightRearFloor(){		
		return transform.TransformPoint( rightVector * (bikeBoxSizeX * 0.5f) 
				- forwardVector * (bikeBoxSizeZ * 0.5f) 
				- upVector * (bikeBoxSizeY * floorFactor));		
	}
	
	public Vector3 BikeLeftRearFloor(){		
		return transform.TransformPoint( -rightVector * (bikeBoxSizeX * 0.5f) 
				- forwardVector * (bikeBoxSizeZ * 0.5f)
				- upVector * (bikeBoxSizeY * floorFactor));		
	}
	
	public Vector3 RotationFixedPoint() {
		// The point sits 30% of the box length behind the centre, in local space.
		return transform.TransformPoint( 0f * rightVector + forwardVector *(-0.3f*bikeBoxSizeZ));
	}

	//May be used to have bike look ahead before jumping
	public Vector3 BikeForwardPoint() {
		return BikeFront() + 0.75f * Length() * BikeForwardDirection();
	}

	/*--------
	Networking
	-------*/
	
	//Syncs the wall's length, it is most important to do so,
	//because over a network there will be lag
	public void OnSerializeNetworkView (BitStream stream, NetworkMessageInfo info) {

		float wallLength = 0.0f;
		WallScript current = CurrentWallScript();
		
		// Both sides call Serialize with the same float, so writer and reader must stay in the
		// same order. A missing wall is written as length 0.
		if (stream.isWriting) {
			
			
			//Null if it doesn't exist...
			if (current != null) {
				wallLength = CurrentWallScript().GetLength();
			}
			stream.Serialize(ref wallLength);
		}
		else {
			stream.Serialize(ref wallLength);
			if (current != null) {
				current.SetLength(wallLength);
				float minDistance = 3.0f;
				
				Vector3 wallEnd = current.EndPoint();
				
				if (Mathf.Abs(transform.position.x - wallEnd.x) > minDistance || Mathf.Abs(transform.position.z - wallEnd.z) > minDistance) {
					transform.position = new Vector3( wallEnd.x, transform.position.y, wallEnd.z );
				}
			}
		}
	}
}
