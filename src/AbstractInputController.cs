/*
 * Base component for input controllers that keeps a list of InputCommand entries and prunes it in
 * each FixedUpdate through UpdateHistory. The virtual queries return neutral defaults: false, zero
 * vectors and a zero axis. SetButton and SetActiveButton return true. Subclasses override only
 * what they support.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class AbstractInputController : MonoBehaviour {

    public List<InputCommand> history;

    [Range(1, 50)]
    [Tooltip("How many buttons click do you want remember? Rise this value if you have fast inputs")]
    public int historyCountLimit = 10;

    [Range(0.5f, 5)]
    [Tooltip("How many seconds do you want remember the history?")]
    public float historyTimeLimit = 2f;

    protected virtual void Awake()
    {
        history = new List<InputCommand>();
    }

    protected virtual void OnClick()
    {
    }

    protected virtual void OnPress(bool isPressed)
    {
    }

    protected virtual void FixedUpdate()
    {
        UpdateHistory();
    }

    public virtual bool GetButton(string buttonName)
    {
        return false;
    }

    public virtual bool GetButton(string buttonName, bool alsoUsedClick)
    {
        return false;
    }

    public virtual List<InputCommand> GetSequenceButtons(float timeRange)
    {
        // Returns commands whose window is still open or ended at most timeRange seconds before
        // now. Example: timestamp 10, window 0.2, timeRange 1 is returned until Time.time exceeds 11.2.
        return history.FindAll(i => i.timestamp + i.timeWindow >= Time.time - timeRange);
    }

    public virtual bool SetButton(string buttonName, bool enable, bool force = false)
    {
        return true;
    }

    public virtual bool SetActiveButton(string playerBtnName, bool showButton)
    {
        return true;
    }

    public virtual Vector3 GetMoveVector()
    {
        return Vector3.zero;
    }

    public virtual Vector3 GetLookVector()
    {
        return Vector3.zero;
    }

    public virtual float GetAxis(string axis)
    {
        return 0f;
    }

    protected void UpdateHistory()
    {
        //quit if history is empty
        if (history.Count == 0)
        {
            return;
        }

        // Trimming removes entries from the front, so the oldest entries are assumed to sit at low
        // indices. With 13 entries and a limit of 10, indices 0 to 2 are removed.
        if (history.Count > historyCountLimit)
        {
            history.RemoveRange(0, history.Count - historyCountLimit);
        }

        //timeout limit history controller
        for (int i = 0; i < history.Count; ++i)
        {
            // An entry is removed once its window has been over for more than historyTimeLimit
            // seconds. With timestamp 5, window 0.2 and limit 2, it goes once Time.time passes
            // 7.2. Before that, active turns false as soon as Time.time passes 5.2.
            float timestamp = history[i].timestamp + history[i].timeWindow;
            float delta = Time.time - timestamp;
            if (delta > historyTimeLimit)
            {
                history.RemoveAt(i);
                // Step back so that the entry which shifted into slot i is also checked.
                i--;
            }
            else if (history[i].active)
            {
                history[i].active = timestamp >= Time.time;
            }
        }
    }

}
