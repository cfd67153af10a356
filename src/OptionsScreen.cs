/*
 * Options panel: each OptionButton toggles one LSApplication setting, picked by its index in
 * OptionsButtons, and three radio buttons set the target frame rate. Start wires every delegate
 * and shows the current values. Taps then change both the display and the stored setting.
 */
using UnityEngine;

public class OptionsScreen : MonoBehaviour
{
	/// <summary>
	/// Button i in OptionsButtons controls option i, so this order must match the inspector array.
	/// </summary>
	public enum OptionName
	{
		Music = 0,
		Soundfx,
		Screams,
		Randoms,
		Powerups,
		Notifications
	};

	public UIButton backButton;
	public OptionButton[] OptionsButtons;

	private LSApplication app;
	private int[] fpsValues = new int[] { 30, 45, 60 };
	
	public UIRadioBtn[] FpsOptionButtons;

	void Start()
	{
		app = AySingleton<LSApplication>.instance;

		backButton.SetInputDelegate(BackButtonPress);
		
		//setup buttons
		OptionButton button;
		int i = 0;
		for (; i < OptionsButtons.Length; ++i)
		{
			OptionName curOption = (OptionName)i;
			
			button = OptionsButtons[i];
			button.ezguiButton.SetInputDelegate(
				(ref POINTER_INFO ptr) => 
			{
				if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
				{
					ButtonClick(curOption);
				}
			});
			
			// The checkmark starts from the stored setting.
			button.checkmarkEnabled = GetOptionValue(curOption);
		}
		
		// fps options
		i = 0;
		foreach (UIRadioBtn optionBtn in FpsOptionButtons)
		{
			// Puts all the rate buttons in one radio group under this object, so only one stays
			// selected.
			optionBtn.SetGroup(gameObject);
			
			// A per-iteration copy, because the lambdas run after i has moved on.
			int curOption = i;
			
			optionBtn.AddInputDelegate(
				(ref POINTER_INFO ptr) =>
			{
				if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
				{
					SetFPSIndex(curOption);
				}
			});
			
			i++;
		}
		
		// Maps the stored rate to a button index. Any other value, such as 50, selects index 1 and
		// resets the rate to 45.
		int index = -1;
		switch (AySingleton<LSApplication>.instance.TargetFps)
		{
		case 30: index = 0; break;
		case 45: index = 1; break;
		case 60: index = 2; break;
		default:
			index = 1;
			AySingleton<LSApplication>.instance.TargetFps = 45;
			break;
		}
		
		FpsOptionButtons[index].Value = true;
	}
	
	private void SetFPSIndex(int i)
	{
		// fpsValues is in the same order as FpsOptionButtons: index 2 gives 60.
		AySingleton<LSApplication>.instance.TargetFps = (fpsValues[i]);
	}
	
	private bool GetOptionValue(OptionName option)
	{
		switch (option)
		{
			case OptionName.Music: return app.musicEnabled;
			case OptionName.Notifications: return app.notificationsEnabled;
			case OptionName.Powerups: return app.powerupsEnabled;
			case OptionName.Randoms: return app.randomsEnabled;
			case OptionName.Screams: return app.screamsEnabled;
			case OptionName.Soundfx: return app.soundsEnabled;
			// Indices past the enum, from extra buttons, read as off.
			default: return false;
		}
	}
	
	private void SetOptionValue(OptionName option, bool value)
	{
		switch (option)
		{
			case OptionName.Music: app.musicEnabled = value; break;
			case OptionName.Notifications: app.notificationsEnabled = value; break;
			case OptionName.Powerups: app.powerupsEnabled = value; break;
			case OptionName.Randoms: app.randomsEnabled = value; break;
			case OptionName.Screams: app.screamsEnabled = value; break;
			case OptionName.Soundfx: app.soundsEnabled = value; break;
			default: break;
		}
	}
	
	private OptionButton GetButton(OptionName option)
	{
		return OptionsButtons[(int)option];
	}

	private void BackButtonPress(ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			AySingleton<LSApplication>.instance.PopGUIPanel();
		}
	}
	
	private void ButtonClick(OptionName optionClicked)
	{
		// The new value is the stored value inverted, not the checkmark's current state.
		bool newValue = !GetOptionValue(optionClicked);
		GetButton(optionClicked).checkmarkEnabled = newValue;
		SetOptionValue(optionClicked, newValue);
	}
}
