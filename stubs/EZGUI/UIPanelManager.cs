// Stand-in for the EZ GUI library: UIPanelManager, which shows one of its child panels (its direct children) at a time.
using UnityEngine;

public class UIPanelManager : MonoBehaviour
{
    // The panel last brought in and not dismissed since (null when none).
    GameObject current;

    // Shows the child panel of that name with its subtree; nested panel managers keep their other panels hidden.
    public void BringIn(string panelObjectName)
    {
        GameObject panel = null;
        foreach (Transform child in transform)
            if (child.gameObject.name == panelObjectName) { panel = child.gameObject; break; }
        if (panel == null)
        {
            Debug.LogError("UIPanelManager " + gameObject.name + ": no panel named " + panelObjectName);
            return;
        }
        Show(panel);
        current = panel;
    }

    // Hides the current panel; with none current, hides every panel (they are all visible at scene start).
    public void Dismiss()
    {
        if (current != null) current.SetActiveRecursively(false);
        else foreach (Transform child in transform) child.gameObject.SetActiveRecursively(false);
        current = null;
    }

    // Same result as SetActiveRecursively(true) followed by each nested manager hiding its non-current panels,
    // without enabling those panels first.
    static void Show(GameObject go)
    {
        go.active = true;
        UIPanelManager nested = go.GetComponent<UIPanelManager>();
        foreach (Transform child in go.transform)
        {
            if (nested != null && child.gameObject != nested.current) child.gameObject.SetActiveRecursively(false);
            else Show(child.gameObject);
        }
    }
}
