/*
 * NGUI button that fires onPress or onClickButton, depending on trigger, with UIButton.current set
 * to itself during the call. A held OnPress button repeats onPress. After a release or a click,
 * the button disables itself for timeDelay seconds, and Update re-enables it. canBeActive, set by
 * ForceButton and SetButton, can keep the button disabled.
 */
using UnityEngine;
using System;

[AddComponentMenu("NGUI/Custom/ButtonConfig")]
public class UIButtonConfig : UIButton {

    [Tooltip("How you will call this button from scripts(Pay attention to typo!). Must be UNIQUE across all the buttonConfig elements.")]
    public string buttonName;
    public enum Trigger { OnClick, OnPress }
    public Trigger trigger;
    [Tooltip("How long this input pression will be considered valid")]
    [Range(0.05f, 2)]
    public float timeWindow = 0.2f;

    [Range(0f, 10)]
    [Tooltip("How long you must wait before this button will be enabled again.")]
    public float timeDelay = 0.2f;

    private bool isWaiting = false;
    private bool isPressing = false;
    private float tPress = 0f;
    public float tWait = 0f;
    private bool canBeActive = true; //Handle Close button locking. Disabled --> disabled in all stages
    public delegate void OnStay(bool press);
    /// <summary>
    /// Sets a callback that will be triggered when this button is being pressed.
    /// </summary>
    public event OnStay onPress;

    public delegate void OnClickButton();
    /// <summary>
    /// Sets a callback that will be triggered when this button is being clicked.
    /// </summary>
    public event OnClickButton onClickButton;
    
    public override bool isEnabled
    {
        get { return base.isEnabled; }
        set
        {
            // While canBeActive is false, every assignment disables the button, so the cooldown in
            // Update cannot re-enable it.
            if (canBeActive)
                base.isEnabled = value;
            else
                base.isEnabled = false;
        }
    }

    void Press(bool press)
    {
        // For OnClick buttons, press events stop here, so the base OnPress is not called either.
        if (trigger != Trigger.OnPress)
        {
            return;
        }

        base.OnPress(press);
        isPressing = press;
        tPress = 0f;

        UIButton.current = this;

        if (onPress != null)
            onPress(press);

        UIButton.current = null;

        // The cooldown starts only on release, never on press.
        if (!press && timeDelay > 0f)
        {
            isWaiting = true;
            isEnabled = false;
            tWait = 0f; //start the count
        }
    }

    protected override void OnPress(bool press)
    {
        // Only state changes reach Press. A repeated press while held, or a release without a
        // press, is ignored.
        if (isPressing)
        {
            if (!press)
                Press(press);
        }
        else
        {
            if (press)
                Press(press);
        }
    }

    protected override void OnDragOut()
    {
        base.OnDragOut();
        // Dragging off a held button counts as a release and starts the cooldown.
        if (isPressing)
        {
            OnPress(false);
        }
    }

    protected override void OnClick()
    {
        if (trigger == Trigger.OnClick)
        {
            base.OnClick();

            UIButton.current = this;

            if (onClickButton != null)
                onClickButton();

            UIButton.current = null;


            if (timeDelay > 0f)
            {
                isWaiting = true;
                //disable button
                isEnabled = false;
                tWait = 0f; //start the count
            }
        }
    }

    void Update()
    {
        if (isPressing && trigger == Trigger.OnPress)
        {
            tPress += Time.deltaTime;
            // While the button is held, onPress(true) repeats each time tPress reaches half of
            // timeWindow. With the default 0.2 s window, that is about every 0.1 s after the first
            // call.
            if (tPress >= timeWindow * 0.5f)
            {
                UIButton.current = this;

                if (onPress != null)
                    onPress(isPressing);

                UIButton.current = null;
                tPress = 0f;
            }
        }
        else if (isWaiting) //in Reverse gear
        {
            // With timeDelay 0.2, isEnabled returns to true on the first frame where tWait reaches
            // 0.2 s.
            tWait += Time.deltaTime;
            if (tWait >= timeDelay)
            {
                isWaiting = false;
                isEnabled = true;
                tWait = 0f; //restart waiting
            }
        }
    }

    /// <summary>
    /// Applies at once and cancels any cooldown. Re-enabling sets the Hover state, but only when
    /// the button was disabled.
    /// </summary>
    public virtual void ForceButton(bool active)
    {
        canBeActive = active;
        if (active)
        {
            if (!isEnabled)
            {
                isEnabled = true;
                isWaiting = false;
                tWait = 0f; //restart pression time
                SetState(UIButtonColor.State.Hover, true);
            }
        }
        else
        {
            isEnabled = false;
            isWaiting = false;
            tWait = 0f; //restart pression time
        }
    }

    public virtual void SetButton(bool active)
    {
        // During a cooldown only canBeActive is recorded, and the end of the cooldown applies it
        // through isEnabled.
        if (!isWaiting)
        {
            ForceButton(active);
        }
        else
        {
            canBeActive = active;
        }
    }

}
