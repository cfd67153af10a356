/*
 * Shows a tutorial message by enabling this object's renderer and hides it again, hiding it once
 * at Start.
 */
using UnityEngine;

public class TutorialMessageBox : MonoBehaviour
{
    public SpriteText msgBox;
    Renderer msgRenderer;

	// Use this for initialization
	void Start ()
    {
        if (msgBox == null)
        {
            // Falls back to a SpriteText on the same object when none is assigned.
            msgBox = GetComponent<SpriteText>();
        }
        // Visibility uses this object's own renderer, which belongs to msgBox only when the two
        // share an object.
        msgRenderer = renderer;
        Deactivate();
	}

    public void Activate(string msg, bool okButton)
    {
        msgBox.Text = msg;
        msgRenderer.enabled = true;
    }

    public void Deactivate()
    {
        msgRenderer.enabled = false;
    }
}
