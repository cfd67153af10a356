/*
 * Drives the in-race touch HUD. It lays out the turn, jump and pause buttons from the screen
 * proportions and forwards presses to the bike and the tutorial rules. It also runs a jump
 * cooldown shown as a countdown, and wires a row of powerup slots to a UsesPowerups source. Start
 * must run before the visible or jump-visibility properties are used, because it fills the jump
 * renderer cache. InitializePowerups sets how many slots the visibility code touches.
 */
using UnityEngine;

public class EZControl : MonoBehaviour {
	private const float activeAlpha = 0.4f;
	private const float inactiveAlpha = 0.0f;
	
	public UIButton leftButton, rightButton, pauseButton;
	public UIButton[] jumpLeft;
	public ActivatedStartingSlot[] powerups;
	public SpriteText cooldownLeft;

    public PowerupIndicator powerupIndicator;
			
	public BikeScript bike;

	public Vector2 uiScreenDim;

	public TutorialControls tutorialControls;

	//Variables
	private bool _visible;
	private string _colorId;
	private float jumpCooldown;
    private bool powerUpReadyForUse = false;
	private Renderer[] jumpRenderers;
	/// <summary>
	/// Count of slots in use. The visible setter and SetPowerupsVisible loop only over this many
	/// slots, so they never reactivate slots that InitializePowerups switched off.
	/// </summary>
	private int numOfActivePowerupSlots = 0;

	public bool controlsEnabled = false;

	public SurvivalModeHUD survivalHud;
	public DisplayHUD displayHud;

	public Transform powerupPivot;
	
	//Properties
	public bool visible {
		get {
			return _visible;
		}
		set {			
			if (_visible != value) {
				_visible = value;
				leftButton.renderer.enabled = value;
				rightButton.renderer.enabled = value;
				pauseButton.renderer.enabled = value;
				displayHud.ItemsRenderer (value);
				cooldownLeft.renderer.enabled = value;

				// Shows or hides the slots in use; InitializePowerups keeps the others off.
				for (int i = 0; i < numOfActivePowerupSlots; i++)
				{
					powerups[i].activator.active = value;
				}
			}
		}
	}
	
	public string color {
		get {
			return _colorId;
		}
		set {
			if (_colorId != value) {		
				_colorId = value;
				
				Color color = (Color)GameModerator.colorMap[_colorId];
				color.r *= 0.5f;
				color.g *= 0.5f;
				color.b *= 0.5f;
				color.a = 1.0f;
			}
		}
	}
	
	/// <summary>
	/// Reads only the first cached renderer and treats the pair as one state, so the setter always
	/// writes both together.
	/// </summary>
	private bool jumpButtonsVisible {
		get {
			return jumpRenderers[0].enabled; 
		}
		set {
			if (jumpRenderers[0].enabled != value) {
				jumpRenderers[0].enabled = value;
				jumpRenderers[1].enabled = value;
			}
		}
	}
	
	//Methods	
	void Start() {
		// The jump renderers are cached here because the cooldown code hides and shows them every
		// time a jump starts or ends.
		_visible = true;
		_colorId = "White";
		jumpCooldown = 0.0f;
		jumpRenderers = new Renderer[2];
		jumpRenderers[0] = jumpLeft[0].renderer;
		jumpRenderers[1] = jumpLeft[1].renderer;
		
		leftButton.SetInputDelegate(OnLeftInput);
		rightButton.SetInputDelegate(OnRightInput);
		pauseButton.SetInputDelegate(OnPauseInput);
		for (int i = 0; i < jumpLeft.Length; i++)
		{
			jumpLeft[i].SetInputDelegate(OnJumpInput);
		}
		cooldownLeft.Text = string.Empty;

		uiScreenDim = AyUtil.BuildPercentageScreenDimension();
		// Rescales the screen dimension so its y becomes 10 and x keeps the same proportion. For
		// example, (16, 9) becomes about (17.8, 10).
		float scale = 10.0f / uiScreenDim.y;
		uiScreenDim *= scale;
		Vector3 okPos = rightButton.transform.localPosition;
		// Places the right turn button 4 units in from the right edge, then mirrors that x for the
		// left button.
		okPos.x = uiScreenDim.x - 4.0f;
		rightButton.transform.localPosition = okPos;
		okPos.x *= -1.0f;
		leftButton.transform.localPosition = okPos;

		okPos = jumpLeft[1].transform.localPosition;
		okPos.x = uiScreenDim.x - 4.0f;
		// The pause button sits 10 units above the right jump button's spot.
		pauseButton.transform.localPosition = new Vector3(okPos.x, okPos.y + 10.0f, okPos.z);

		jumpLeft[1].transform.localPosition = okPos;
		okPos.x *= -1.0f;
		jumpLeft[0].transform.localPosition = okPos;

		float buttonPosAbs = okPos.x;
		okPos = cooldownLeft.transform.localPosition;
		// Puts the cooldown label 3 units to the right of the left jump button.
		okPos.x = buttonPosAbs + 3;
		cooldownLeft.transform.localPosition = okPos;

		tutorialControls = new TutorialControls(jumpLeft[0].gameObject, jumpLeft[1].gameObject, leftButton.gameObject, rightButton.gameObject, SetPowerupsVisible);
	}

	public void InitializePowerups(UsesPowerups usesPowerups)
	{
		numOfActivePowerupSlots = usesPowerups.holdingPowerups.Length;
		for (int i = 0; i < numOfActivePowerupSlots; i++)
		{
			int powerupId = i;
			ActivatedStartingSlot powerupSlot = powerups[powerupId];
			// Each slot's delegate captures its own copy of the index, powerupId. Capturing i
			// directly would leave every delegate sharing the loop variable's final value.
			powerupSlot.inputButton.SetInputDelegate(delegate(ref POINTER_INFO ptr) {
				if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
				{
					// A press on an empty slot does nothing. After a trigger, the slot icon is
					// reset to None.
					if (usesPowerups.hasPowerup(powerupId))
					{
						usesPowerups.triggerPowerUp(powerupId);

						AySingleton<TutorialGameRules>.instance.ActionPerformed(TutorialGameRules.TutorialAction.USED_POWERUP);
						powerupSlot.SetPowerupType(PowerupType.None);
					}
				}
			});
			
			// A null holding entry shows as an empty slot.
			PowerupType type = usesPowerups.holdingPowerups[i] != null ? usesPowerups.holdingPowerups[i].ptype : PowerupType.None;
			powerupSlot.SetPowerupType(type);
		}

		for (int i = numOfActivePowerupSlots; i < powerups.Length; i++)
		{
			powerups[i].activator.active = false;
		}

		if (numOfActivePowerupSlots < powerups.Length)
		{
			Vector3 newPosition = powerupPivot.localPosition;
			// Shifts the slot row when fewer slots are used. For example, 3 slots in use gives x =
			// (5 - 3) * 1.5 = 3.
			newPosition.x = (5 - numOfActivePowerupSlots) * 1.5f;
			powerupPivot.localPosition = newPosition;
		}

		// Later pickups update slot icons through NewPowerup, which uses the index supplied by the
		// event.
		usesPowerups.OnPowerUpPickup += NewPowerup;
	}

	public void NewPowerup(int index, PowerupType type)
	{
		powerups[index].SetPowerupType(type);
	}

	private void SetPowerupsVisible(bool visible)
	{
		for (int i = 0; i < numOfActivePowerupSlots; i++)
		{
			powerups[i].activator.active = visible;
		}
	}
	
	private void OnLeftInput(ref POINTER_INFO ptr)
	{		
		// Turning requires controls to be enabled, a bike to be assigned and a PRESS event.
		if (controlsEnabled && bike != null && ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS) {
			bike.TurnLeft();
			AySingleton<TutorialGameRules>.instance.ActionPerformed(TutorialGameRules.TutorialAction.TURNED_LEFT);
		}
	}
	
	private void OnRightInput(ref POINTER_INFO ptr)
	{
		if (controlsEnabled && bike != null && ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS) {
			bike.TurnRight();
			AySingleton<TutorialGameRules>.instance.ActionPerformed(TutorialGameRules.TutorialAction.TURNED_RIGHT);
		}
	}

	private void OnPauseInput(ref POINTER_INFO ptr) {
		// Pause reacts on RELEASE and ignores controlsEnabled, so it still works while the
		// controls are locked.
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE) {
			GameModerator.GetInstance().TogglePause();
		}
	}
	
	private void OnJumpInput(ref POINTER_INFO ptr)
	{
		// The exact zero test relies on Update clamping the cooldown to 0.0 when it runs out.
		if (controlsEnabled && bike != null && jumpCooldown == 0.0f && ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
		{
			bike.Jump();
			AySingleton<TutorialGameRules>.instance.ActionPerformed(TutorialGameRules.TutorialAction.SUCCESSFUL_JUMP);
			// Each jump locks both jump buttons for 5 seconds.
			DisableJump(5.0f);
		}
	}

	private void OnPowerUpInput(ref POINTER_INFO ptr)
	{
		if (controlsEnabled && powerUpReadyForUse && ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
		{
			bike.powerups.UseFirstPowerUp ();
			ClearPowerUp ();
		}
	}
	
	public void DisableJump(float cooldownInSeconds)
	{
		jumpCooldown = cooldownInSeconds;
		jumpButtonsVisible = false;
	}
	// Update is called once per frame
	void Update () {
		if (jumpCooldown > 0.0f)
		{
			jumpCooldown -= Time.deltaTime;
			// Rounds the remaining time up for display. For example, 4.98 seconds shows "5", and
			// 0.3 seconds shows "1".
			cooldownLeft.Text = Mathf.CeilToInt(jumpCooldown).ToString();
			if (jumpCooldown <= 0.0f)
			{
				// Clamping to exactly zero re-enables the jump handler and restores the buttons
				// and the empty label.
				jumpCooldown = 0.0f;
				jumpButtonsVisible = true;
				cooldownLeft.Text = string.Empty;
			}
		}
	}
	
	void SetPowerUp( PowerupData data )
	{
		Color color = data.rgbColor;
		AyUtil.HalfColor(ref color);

		powerupIndicator.StartAnimation(data);
        powerUpReadyForUse = true;
    }
	
	void ClearPowerUp()
	{
		powerUpReadyForUse = false;
	}

	/// <summary>
	/// Lets tutorial code show or hide the jump activators, the turn arrow renderers and the
	/// powerup slots, either all together or one group at a time. The powerup slots are reached
	/// through the callback passed in.
	/// </summary>
	public class TutorialControls
	{
		AyUtil.Activator jumpLeftActivator, jumpRightActivator;
		Renderer leftArrowRenderer, rightArrowRenderer;
		System.Action<bool> powerupVisibilityCallback;

		public TutorialControls(GameObject jumpLeft, GameObject jumpRight, GameObject turnLeft, GameObject turnRight, System.Action<bool> powerupsCallback)
		{
			jumpLeftActivator = new AyUtil.Activator(jumpLeft);
			jumpRightActivator = new AyUtil.Activator (jumpRight);
			leftArrowRenderer = turnLeft.renderer;
			rightArrowRenderer = turnRight.renderer;
			powerupVisibilityCallback = powerupsCallback;
		}

		void SetAll(bool visible)
		{
			jumpLeftActivator.active = visible;
			jumpRightActivator.active = visible;
			leftArrowRenderer.enabled = visible;
			rightArrowRenderer.enabled = visible;
			powerupVisibilityCallback (visible);
		}

		public void DisableAllControls()
		{
			SetAll (false);
		}

		public void EnableAllControls()
		{
			SetAll (true);
		}

		public enum ContorlType
		{
			LEFT_TURN,
			RIGHT_TURN,
			JUMP,
			POWERUPS
		}

		/// <summary>
		/// Turns on only the chosen group and never turns anything off, so the tutorial can reveal
		/// controls step by step after DisableAllControls.
		/// </summary>
		public void EnableControl(ContorlType theControl)
		{
			switch (theControl)
			{
			case ContorlType.LEFT_TURN:
				leftArrowRenderer.enabled = true;
				break;
			case ContorlType.RIGHT_TURN:
				rightArrowRenderer.enabled = true;
				break;
			case ContorlType.JUMP:
				jumpLeftActivator.active = true;
				jumpRightActivator.active = true;
				break;
			case ContorlType.POWERUPS:
				powerupVisibilityCallback (true);
				break;
			}
		}
	}
}
