// Stand-in for Stan's Assets native popup (MNPopup, global namespace): Show writes the popup to the log and keeps it
// as MNPopup.current until one of its actions is pressed (Press), which runs that action.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MNPopup
{
    // The popup on screen, or null.
    public static MNPopup current;

    static MNPopup() { EngineLoop.OnReset.Add(() => current = null); }

    readonly List<KeyValuePair<string, Action>> actions = new List<KeyValuePair<string, Action>>();

    public MNPopup(string title, string message)
    {
        this.title = title;
        this.message = message;
    }

    public string title { get; }
    public string message { get; }
    public string[] labels { get { return actions.Select(a => a.Key).ToArray(); } }

    public void AddAction(string title, Action action)
    {
        actions.Add(new KeyValuePair<string, Action>(title, action));
    }

    public void Show()
    {
        current = this;
        Debug.Log("Popup: " + title + " - " + message + " [" + string.Join(", ", labels) + "]");
    }

    /// <summary>Presses the action with this label: closes the popup and runs the action; false when it has none.</summary>
    public bool Press(string label)
    {
        var found = actions.FirstOrDefault(a => a.Key == label);
        if (found.Key == null) return false;
        if (current == this) current = null;
        found.Value?.Invoke();
        return true;
    }
}
