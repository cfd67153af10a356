/*
 * Pairs an option's button with a checkmark renderer whose enabled flag shows the option's state.
 */
using UnityEngine;

public class OptionButton : MonoBehaviour
{
	public UnityEngine.Renderer checkmark;
	public UIButton ezguiButton;
	
	void Awake()
	{
		if (ezguiButton == null)
		{
			ezguiButton = GetComponent<UIButton>();
		}
	}
	
	public bool checkmarkEnabled
	{
		get
		{
			return checkmark.enabled;
		}
		set
		{
			checkmark.enabled = value;
		}
	}
}
