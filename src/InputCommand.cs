/*
 * Serializable record of one button input: its name, when it happened and how long it stays valid.
 * timestamp, active and isPression are public and can change later. The name, the window and
 * initialTimestamp keep their constructor values. Every new command starts active.
 */
using UnityEngine;

[System.Serializable]
public class InputCommand {
    [SerializeField]
    string _buttonName;
    [SerializeField]
    float _initialTimestamp;
    [SerializeField]
    public float timestamp;
    [SerializeField]
    float _timeWindow;
    [SerializeField]
    public bool active;
    [SerializeField]
    public bool isPression;

    public InputCommand(string name, float timeStamp, float timeWindow, bool isPressionButton)
    {
        _buttonName = name;
        timestamp = timeStamp;
        _initialTimestamp = timeStamp;
        _timeWindow = timeWindow;
        active = true;
        isPression = isPressionButton;
    }

    public string buttonName
    {
        get { return _buttonName; }
    }

    public float initialTimestamp
    {
        get { return _initialTimestamp; }
    }

    public float timeWindow
    {
        get { return _timeWindow; }
    }

    public override string ToString()
    {
        return string.Format("{0} at {1} with a window of {2}[sec]. Active: {3}", buttonName, timestamp, timeWindow, active);
    }
}
