/*
 * Input controller that reports no input: buttons are false, vectors are zero and SetButton is
 * true. Awake creates history without calling base.Awake. The inherited FixedUpdate still prunes
 * history, and GetSequenceButtons filters it as the base does.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProxyInputController : AbstractInputController {

    protected override void Awake()
    {
        history = new List<InputCommand>();
    }

    protected override void OnClick()
    {
       
    }

    protected override void OnPress(bool isPressed)
    {
       
    }

    public override bool GetButton(string buttonName)
    {
        return false;
    }

    public override bool GetButton(string buttonName, bool alsoUsedClick)
    {
        return false;
    }

    /// <summary>
    /// Same filter as the base: commands whose window ended at most timeRange seconds ago.
    /// </summary>
    public override List<InputCommand> GetSequenceButtons(float timeRange)
    {
        return history.FindAll(i => i.timestamp + i.timeWindow >= Time.time - timeRange);
    }

    /// <summary>
    /// This override has no default for force. Defaults come from the static type at the call site,
    /// so calls through an AbstractInputController reference still pass false.
    /// </summary>
    public override bool SetButton(string buttonName, bool enable, bool force)
    {
        return true;
    }

    public override Vector3 GetMoveVector()
    {
        return Vector3.zero;
    }

    public override Vector3 GetLookVector()
    {
        return Vector3.zero;
    }

}
