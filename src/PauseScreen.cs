/*
 * Forwards taps on the main menu, resume and reload buttons to the matching callbacks in the
 * Settings passed to SetSettings; the screen does nothing else itself.
 */
using UnityEngine;
using System;

public class PauseScreen : MonoBehaviour {

    public class Settings {
        public Action resumeCallback;
        public Action reloadCallback;
        public Action mainMenuCallback;
    }
    public UIButton mainMenuButton;
    public UIButton resumeButton;
    public UIButton reloadArena;
    private Settings curSettings;

    private void Start() {
        mainMenuButton.SetInputDelegate(MenuButtonPress);
        resumeButton.SetInputDelegate(ResumeButtonPress);
        reloadArena.SetInputDelegate(ReloadButtonPress);
    }

    /// <summary>
    /// Must be called, with all three callbacks set, before any button is tapped, because each
    /// handler invokes its callback without a null check.
    /// </summary>
    public void SetSettings( Settings settings ) {
        curSettings = settings;
    }

    private void ReloadButtonPress( ref POINTER_INFO ptr ) {
        if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
            curSettings.reloadCallback();
        }
    }

    private void ResumeButtonPress( ref POINTER_INFO ptr ) {
        if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
            curSettings.resumeCallback();
        }
    }

    private void MenuButtonPress( ref POINTER_INFO ptr ) {
        if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
            curSettings.mainMenuCallback();
        }
    }
}
