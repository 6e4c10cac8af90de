// Stand-in for NGUI's UIPlayTween (UI library): plays the tweens of one tween group on a target
// object (and its children when includeChildren), on click or when Play is called.
using AnimationOrTween;
using UnityEngine;

public class UIPlayTween : MonoBehaviour
{
    public GameObject tweenTarget;
    public int tweenGroup = 0;
    public Direction playDirection = Direction.Forward;
    public bool includeChildren = false;

    protected virtual void OnClick()
    {
        if (enabled) Play(true);
    }

    public void Play(bool forward)
    {
        GameObject go = tweenTarget != null ? tweenTarget : gameObject;
        UITweener[] tweens = includeChildren ? go.GetComponentsInChildren<UITweener>() : go.GetComponents<UITweener>();
        for (int i = 0; i < tweens.Length; ++i)
        {
            if (tweens[i].tweenGroup != tweenGroup) continue;
            if (playDirection == Direction.Toggle) tweens[i].Toggle();
            else tweens[i].Play(forward == (playDirection == Direction.Forward));
        }
    }
}
