// Stand-in for the EZ GUI library: UIButton, UIStateToggleBtn and UIRadioBtn (the two buttons on one UIControl base), and
// SimulateInput, the driver hook.
// The host sends PRESS at touch-down, then RELEASE and TAP at release.
using System.Collections.Generic;
using UnityEngine;

// What UIButton and UIRadioBtn share: their input delegates, and SimulateInput.
public abstract class UIControl : MonoBehaviour
{
    protected EZInputDelegate inputDelegate;

    public void AddInputDelegate(EZInputDelegate del) { inputDelegate += del; }

    // Calls the delegates in order with this event, if the GameObject is active and the control enabled.
    public void SimulateInput(POINTER_INFO.INPUT_EVENT evt)
    {
        if (!gameObject.active || !enabled) return;
        OnInput(evt);
        EZInputDelegate handlers = inputDelegate;
        var ptr = new POINTER_INFO { evt = evt };
        if (handlers != null) handlers(ref ptr);
    }

    // The control's own response, before the delegates hear of the event.
    protected virtual void OnInput(POINTER_INFO.INPUT_EVENT evt) { }
}

public class UIButton : UIControl
{
    public enum CONTROL_STATE { NORMAL, OVER, ACTIVE, DISABLED }

    public float width;
    public Color color = Color.white;
    public CONTROL_STATE controlState = CONTROL_STATE.NORMAL;

    public Color Color { get { return color; } set { color = value; } }

    public void SetInputDelegate(EZInputDelegate del) { inputDelegate = del; }
    public void SetControlState(CONTROL_STATE s) { controlState = s; }
}

public class UIStateToggleBtn : MonoBehaviour
{
    public int StateNum;

    public void SetToggleState(int s) { StateNum = s; }
}

public class UIRadioBtn : UIControl
{
    public bool selected;
    GameObject group;

    // Setting true clears every other radio button of the same group.
    public bool Value
    {
        get { return selected; }
        set
        {
            selected = value;
            if (!value) return;
            GameObject g = Group;
            if (g == null) return;
            foreach (UIRadioBtn other in GroupCandidates(g))
                if (other != this && other.Group == g) other.selected = false;
        }
    }

    // The object given to SetGroup, or else the parent object (null for a root object).
    GameObject Group
    {
        get
        {
            if (group != null) return group;
            Transform parent = transform.parent;
            return parent == null ? null : parent.gameObject;
        }
    }

    // Radio buttons in the hierarchies of this button and of its group, active or not.
    IEnumerable<UIRadioBtn> GroupCandidates(GameObject g)
    {
        var seen = new HashSet<UIRadioBtn>();
        foreach (Transform root in new[] { transform.root, g.transform.root })
            foreach (UIRadioBtn b in root.GetComponentsInChildren<UIRadioBtn>(true))
                if (seen.Add(b)) yield return b;
    }

    public void SetGroup(GameObject g) { group = g; }

    // Selects itself on TAP.
    protected override void OnInput(POINTER_INFO.INPUT_EVENT evt)
    {
        if (evt == POINTER_INFO.INPUT_EVENT.TAP) Value = true;
    }
}
