/*
 * Runs the arena picker. On activation it builds arena data from GameMode once and fills each
 * button with name, score, stars, image and lock state, placing an unlock hint under the first
 * locked arena. A tap centres the scroller on a button and tries to select it. Selecting an
 * unlocked arena stores its index in GameMode and PlayerPrefs, clears the built data so the next
 * activation rebuilds it, and pushes the buy-powerups panel.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ArenaSelectionScreen : AyPanel
{
    public class ArenaOption {
        public int arenaIndex;
        public Level level;
        public int highscore;

        public ArenaOption( int index, Level lvl = null, int highscore_ = 0 ) {
            arenaIndex = index;
            level = lvl;
            highscore = highscore_;
        }
    }

    public class Settings {
        public bool canPickLevel;
        public int startingArenaIndex;
        public int previousSceneIndex;
        public int lastUnlockedArenaIndex;
        public List<ArenaOption> arenas;

        public Settings() {
            arenas = new List<ArenaOption>( 10 );
            previousSceneIndex = AySingleton<GameMode>.instance.settings.isOnline ? Constants.OnlineMenu : Constants.BikeScene;
            // Arenas 0 and 1 start unlocked, since a button is locked only when its index is above
            // this value.
            lastUnlockedArenaIndex = 1;
        }
    }

    /// <summary>
    /// Null means the button data must be rebuilt; OnPanelActivate rebuilds it and a successful
    /// SelectArena clears it.
    /// </summary>
    private Settings settings;

    public ArenaButton[] arenaButtons;
    public UIButton nextButton;

    public Transform unlockDescriptionPosition;
    public SpriteText unlockDescriptionText;

    private LSScrollMenu scroller;

    // Use this for initialization
    public void Start () {
        scroller = GetComponentInChildren<LSScrollMenu>();
        scroller.magnifiyCenterObject = true;
        for(int i = 0; i< arenaButtons.Length; i++) {
            // Each delegate captures its own copy of the index; capturing i itself could leave
            // every handler with the loop's final value.
            int index = i;
            arenaButtons[index].mainButton.SetInputDelegate(delegate(ref POINTER_INFO ptr) {
                if( ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
                    scroller.SetCenterIndex(index);
                    SelectArena(index);
                }
            });
        }
        nextButton.SetInputDelegate( OnNextInput );
	}

    void OnNextInput( ref POINTER_INFO ptr ) {
        if( ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
            var success = SelectArena(scroller.GetCenterIndex());
            if(success) {
                AySingleton<LSApplication>.instance.PushGUIPanel( MasterPanelManager.Panel.BUY_POWERUPS );
            }
        }
    }

    public override void OnPanelActivate () {
        // If we are not initialized set it up - otherwise don't mess with it.
        if(settings == null) {
            Initialize();
        }
        // With no saved choice the scroller centres on arena 1.
        int defaultArena = PlayerPrefs.GetInt("DefaultArenaIndex", 1);
        scroller.SetCenterIndex(defaultArena);
    }

    public override void OnPanelDeactivate() {
    }

    /// <summary>
    /// Initializes the arena buttons from the game mode's arena settings.
    /// </summary>
    public void Initialize() {
        settings = AySingleton<GameMode>.instance.BuildArenaSettings();
        for(int i = 0; i < arenaButtons.Length; i++) {
            var arena = settings.arenas[i];
            var button = arenaButtons[i];
            button.SetArenaName(arena.level.name);
            button.SetScore( arena.highscore );
            button.SetStarScore( RoundScore.LevelScoreToStarScore(arena.highscore) );
            button.arenaImage.SetArena( arena.level.arenaImageType);
            button.locked = i > settings.lastUnlockedArenaIndex;
        }
        int lastIndex = arenaButtons.Length - 1;
        // For example, with five buttons and lastUnlockedArenaIndex 1, lastIndex is 4, so a hint
        // is needed. It is placed under button 2 and names arena 1 as the one to conquer.
        bool hasUnlockedAllArenas = lastIndex <= settings.lastUnlockedArenaIndex;
        bool needsUnlockHint = !hasUnlockedAllArenas;
        var pos = unlockDescriptionPosition.localPosition;

        if( needsUnlockHint) {
            int firstLockedIndex = settings.lastUnlockedArenaIndex + 1;
            unlockDescriptionPosition.parent = arenaButtons[firstLockedIndex].transform;
            pos.y = -6.7f;
            pos.x = 0;
            unlockDescriptionText.Text = "conquer\n" + settings.arenas[settings.lastUnlockedArenaIndex].level.name + "\nto unlock";
        } else {
            pos.y = -30;
        }
        unlockDescriptionPosition.localPosition = pos;
    }

    /// <summary>
    /// Selects the arena at the specified index.
    /// </summary>
    /// <param name="index">Index.</param>
    public bool SelectArena(int index) {
        // Fails when the data was cleared by an earlier selection and not yet rebuilt, or when the
        // arena at this index is still locked.
        if(settings == null || index > settings.lastUnlockedArenaIndex) {
            return false;
        }
        AySingleton<GameMode>.instance.SetArenaIndex(index);
        // This saved index is where OnPanelActivate centres the scroller next time.
        PlayerPrefs.SetInt("DefaultArenaIndex", index);
        // Clear out stale data
        settings = null;
        AySingleton<LSApplication>.instance.PushGUIPanel( MasterPanelManager.Panel.BUY_POWERUPS );
        return true;
    }

}
