/*
 * Drives the arena buttons: ArenaButton swaps between a locked look and the arena's name, score
 * and stars, and ArenaThumbnail shows the arena picture. Arena pictures sit in two toggle buttons
 * of four frames each, and only the set holding the current arena is rendered. Locking a button
 * hides its thumbnail through ArenaThumbnail.visible.
 */
using UnityEngine;

public class ArenaButton : MonoBehaviour
{
	public Renderer    lockedIcon;
	public ArenaThumbnail arenaImage;
	public UIButton    mainButton;
	public SpriteText  arenaDesc;
	public SpriteText  scoreText;
	public UIButton[]  stars;

	/// <summary>
	/// Holds the arena name shown while unlocked, so the text can be restored after "LOCKED"
	/// replaced it.
	/// </summary>
	private string origText;

	void Awake()
	{
		if (mainButton == null)
		{
			mainButton = GetComponent<UIButton>();
		}
	}

	void Start()
	{
		origText = arenaDesc.Text;
		// The setter only acts on a change, so the field is forced to true first to make locked =
		// false run every unlocked-state update.
		_locked = true; // to force update
		locked = false;
	}

	public void SetArenaName(string name)
	{
		origText = name;
		arenaDesc.Text = _locked ? "LOCKED" : origText;
	}

	public void SetScore(int highscore)
	{
		scoreText.Text = (highscore > 0) ? ("SCORE: " + highscore.ToString()) : string.Empty;
	}

	/// <summary>
	/// Expects at least three entries in stars. Earned stars use the DISABLED state and the rest
	/// use NORMAL: starCount 2 gives indices 0 and 1 DISABLED and index 2 NORMAL.
	/// </summary>
	public void SetStarScore(int starCount)
	{
		if ( starCount > 0 )
		{
			int index;
			UIButton.CONTROL_STATE state;
			for (index = 0; index < 3; ++index)
			{
				state = (index < starCount) ? UIButton.CONTROL_STATE.DISABLED : UIButton.CONTROL_STATE.NORMAL;
				
				this.stars[index].SetControlState(state);
			}
		}
		else
		{
			// A score of zero or less hides every star instead.
			foreach (UIButton star in stars)
			{
				star.renderer.enabled = false;
			}
		}
	}
	
	bool _locked;
	public bool locked
	{
		get
		{
			return _locked;
		}
		set
		{
			if (_locked != value)
			{
				lockedIcon.enabled   = value;
				arenaImage.visible = !value;
				arenaDesc.Text       = (value ? "LOCKED" : origText);

				_locked = value;

				this.scoreText.renderer.enabled = !value;

				foreach(UIButton star in this.stars)
				{
					star.renderer.enabled = !value;
				}
			}
		}
	}
}

public class ArenaThumbnail : MonoBehaviour
{
	public enum ArenaName
	{
		LEVEL1,
		STOMP,
		ICY_BEACH,
		X,
		SPIKE_PIT,
		TOWER,
		GAUNTLET,
		TEMPLE
	};
	
	public UIStateToggleBtn arenaSet1;
	public UIStateToggleBtn arenaSet2;
	
	private ArenaName currentState;
	private Renderer set1Renderer;
	private Renderer set2Renderer;
	
	private bool _visible;
	public bool visible
	{
		get { return _visible; }
		set
		{
			if (_visible != value)
			{
				_visible = value;
				if (!value)
				{
					DisableAll();
				}
				else
				{
					MakeCurrentImageVisible();
				}
			}
		}
	}
	
	public void SetArena(ArenaName name)
	{
		// currentState starts as LEVEL1, the enum's zero value, so SetArena(LEVEL1) on a fresh
		// thumbnail returns without touching either toggle.
		if (name == currentState)
		{
			return;
		}
		
		// Four arenas per set: SPIKE_PIT (4) goes to set 2, frame 0, and TEMPLE (7) to set 2,
		// frame 3.
		int setNumber = ((int)name >= 4) ? 2 : 1;
		int buttonNumber = (int)name % 4;
		
		UIStateToggleBtn arenaButton = (setNumber == 1) ? arenaSet1 : arenaSet2;
		arenaButton.SetToggleState(buttonNumber);
		currentState = name;
		
		MakeCurrentImageVisible();
	}
	
	public ArenaName GetArena()
	{
		return currentState;
	}
	
	/// <summary>
	/// The renderers are cached in Start, so calls made before then skip the null checks here and
	/// change nothing.
	/// </summary>
	private void DisableAll()
	{
		if (set1Renderer != null)
		{
			set1Renderer.enabled = false;
		}
		if (set2Renderer != null)
		{
			set2Renderer.enabled = false;
		}
	}
	
	private void MakeCurrentImageVisible()
	{
		DisableAll();
		
		Renderer r = ((int)currentState < 4) ? set1Renderer : set2Renderer;
		
		if (r != null)
		{
			r.enabled = _visible;
		}
	}
	
	/// <summary>
	/// Applies whatever visibility was set before Start, which could not reach the renderers then.
	/// </summary>
	void Start()
	{
		set1Renderer = arenaSet1.renderer;
		set2Renderer = arenaSet2.renderer;
		
		if (_visible)
		{
			MakeCurrentImageVisible();
		}
		else 
		{
			DisableAll();
		}
	}
}
