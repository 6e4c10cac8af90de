// Stand-in for NGUI's UIButtonColor (UI library): tints a target widget by the button's state
// (normal, hovered, pressed, disabled) as touch events arrive.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    public enum State { Normal, Hover, Pressed, Disabled }

    /// <summary>The object whose widget is tinted (this object when left empty).</summary>
    public GameObject tweenTarget;
    public Color hover = new Color(0.9f, 0.8f, 0.6f, 1f);
    public Color pressed = new Color(0.7f, 0.65f, 0.5f, 1f);
    public Color disabledColor = Color.grey;
    public float duration = 0.2f;

    protected State mState = State.Normal;
    protected Color mDefaultColor;
    protected bool mInitDone = false;
    bool mHovered = false;

    public virtual bool isEnabled { get { return enabled; } set { enabled = value; } }

    /// <summary>The colour of the normal state: the widget's colour when the button first wakes.</summary>
    public Color defaultColor
    {
        get { if (!mInitDone) OnInit(); return mDefaultColor; }
        set { if (!mInitDone) OnInit(); mDefaultColor = value; }
    }

    public State state { get { return mState; } set { SetState(value, false); } }

    protected virtual void Awake()
    {
        if (!mInitDone) OnInit();
    }

    protected virtual void OnInit()
    {
        mInitDone = true;
        if (tweenTarget == null) tweenTarget = gameObject;
        UIWidget w = tweenTarget.GetComponent<UIWidget>();
        mDefaultColor = w != null ? w.color : Color.white;
    }

    public virtual void SetState(State state, bool instant)
    {
        if (!mInitDone) OnInit();
        mState = state;
        UpdateColor(instant);
    }

    /// <summary>Tints the target with the current state's colour, at once or over duration.</summary>
    public void UpdateColor(bool instant)
    {
        if (!mInitDone) OnInit();
        if (tweenTarget == null) return;
        UIWidget w = tweenTarget.GetComponent<UIWidget>();
        if (w == null) return;
        Color c = mState == State.Hover ? hover : mState == State.Pressed ? pressed
            : mState == State.Disabled ? disabledColor : mDefaultColor;
        if (instant || duration <= 0f)
        {
            // A colour tween still running from an earlier state would overwrite the colour.
            foreach (TweenColor tc in tweenTarget.GetComponents<TweenColor>())
                if (tc.tweenGroup == 0) tc.enabled = false;
            w.color = c;
        }
        else TweenColor.Begin(tweenTarget, duration, c);
    }

    protected virtual void OnHover(bool isOver)
    {
        mHovered = isOver;
        if (isEnabled) SetState(isOver ? State.Hover : State.Normal, false);
    }

    protected virtual void OnPress(bool isPressed)
    {
        if (isEnabled) SetState(isPressed ? State.Pressed : mHovered ? State.Hover : State.Normal, false);
    }

    protected virtual void OnDragOver()
    {
        if (isEnabled) SetState(State.Pressed, false);
    }

    protected virtual void OnDragOut()
    {
        if (isEnabled) SetState(State.Normal, false);
    }
}
