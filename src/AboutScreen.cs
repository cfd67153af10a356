/*
 * Wires this screen's two buttons to the application's panel stack. Tapping credits pushes the
 * credits panel on top, and tapping back pops the current panel.
 */
using UnityEngine;

public class AboutScreen : MonoBehaviour {


    public UIButton backButton;
    public UIButton creditsButton;

    // Use this for initialization
    void Start () {
        backButton.SetInputDelegate( BackButtonPress );
        creditsButton.SetInputDelegate( CreditsButtonPress );
    }
	
	private void CreditsButtonPress( ref POINTER_INFO ptr) {
        // Only a TAP acts; any other pointer event reaching the delegate is ignored.
        if( ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
            AySingleton<LSApplication>.instance.PushGUIPanel( MasterPanelManager.Panel.CREDITS );
        }
    }
    
    private void BackButtonPress( ref POINTER_INFO ptr ) {
        if( ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
            AySingleton<LSApplication>.instance.PopGUIPanel();
        }
    }
}
