// Stand-in for NGUI's UITweener (UI library): the base of tweens. While enabled, a tween moves its
// factor between 0 and 1 each Update (unscaled time when ignoreTimeScale) and samples its value; a
// Once tween that reaches its end disables itself, runs onFinished (oneShot ones removed) with
// UITweener.current set, and sends callWhenFinished to eventReceiver.
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Method { Linear, EaseIn, EaseOut, EaseInOut }
    public enum Style { Once, Loop, PingPong }

    /// <summary>The tween whose end callbacks are running.</summary>
    public static UITweener current;

    public Method method = Method.Linear;
    public Style style = Style.Once;
    public bool ignoreTimeScale = true;
    public float delay = 0f;
    public float duration = 1f;
    /// <summary>Tells tweens on one object apart (UIPlayTween and scripts pick them by group).</summary>
    public int tweenGroup = 0;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    public GameObject eventReceiver;
    public string callWhenFinished;

    float mFactor = 0f;
    float mSign = 1f;
    bool mStarted = false;
    float mDelayLeft = 0f;

    /// <summary>The factor's change per second, its sign the direction.</summary>
    public float amountPerDelta { get { return (duration > 0f ? 1f / duration : 1000f) * mSign; } }

    public Direction direction { get { return mSign < 0f ? Direction.Reverse : Direction.Forward; } }

    protected virtual void Update()
    {
        float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;

        if (!mStarted)
        {
            mStarted = true;
            mDelayLeft = delay;
        }
        if (mDelayLeft > 0f)
        {
            mDelayLeft -= delta;
            if (mDelayLeft > 0f) return;
            delta = -mDelayLeft;
            mDelayLeft = 0f;
        }

        mFactor += duration > 0f ? amountPerDelta * delta : mSign * 1000f;

        if (style == Style.Loop)
        {
            if (mFactor > 1f || mFactor < 0f) mFactor -= Mathf.Floor(mFactor);
        }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f)
            {
                mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
                mSign = -mSign;
            }
            else if (mFactor < 0f)
            {
                mFactor = -mFactor;
                mFactor -= Mathf.Floor(mFactor);
                mSign = -mSign;
            }
        }

        if (style == Style.Once && (mSign > 0f ? mFactor >= 1f : mFactor <= 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor, true);
            enabled = false;
            Finish();
        }
        else Sample(mFactor, false);
    }

    void Finish()
    {
        UITweener prev = current;
        current = this;
        try
        {
            EventDelegate.Execute(onFinished);
            if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
                eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
        }
        finally { current = prev; }
    }

    /// <summary>Applies the value at a factor, through the easing method.</summary>
    public void Sample(float factor, bool isFinished)
    {
        float f = Mathf.Clamp01(factor);
        switch (method)
        {
            case Method.EaseIn: f = f * f; break;
            case Method.EaseOut: f = 1f - (1f - f) * (1f - f); break;
            case Method.EaseInOut: f = f * f * (3f - 2f * f); break;
        }
        OnUpdate(f, isFinished);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    public void Play(bool forward)
    {
        mSign = forward ? 1f : -1f;
        enabled = true;
    }

    public void PlayForward() { Play(true); }

    public void PlayReverse() { Play(false); }

    public void Toggle()
    {
        mSign = -mSign;
        enabled = true;
    }

    /// <summary>Back to the start of the current direction (its delay too), sampled there.</summary>
    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = mSign < 0f ? 1f : 0f;
        Sample(mFactor, false);
    }

    /// <summary>Starts a Once tween of type T on go (one of tween group 0 there, or a new one) from
    /// the start, forward, over duration.</summary>
    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = null;
        T[] all = go.GetComponents<T>();
        for (int i = 0; i < all.Length; ++i)
            if (all[i].tweenGroup == 0) { comp = all[i]; break; }
        if (comp == null) comp = go.AddComponent<T>();
        comp.style = Style.Once;
        comp.delay = 0f;
        comp.duration = duration;
        comp.mSign = 1f;
        comp.mFactor = 0f;
        comp.mStarted = false;
        comp.enabled = true;
        return comp;
    }
}
