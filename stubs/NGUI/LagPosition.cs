// Stand-in for NGUI's LagPosition (UI library add-on): while enabled, the object follows its place
// under its parent with a lag (speed per axis); disabled, it sits on that place.
using UnityEngine;

public class LagPosition : MonoBehaviour
{
    public Vector3 speed = new Vector3(10f, 10f, 10f);
    public bool ignoreTimeScale = false;

    Vector3 mRelative;
    Vector3 mAbsolute;
    bool mInit = false;

    void Init()
    {
        if (mInit) return;
        mInit = true;
        mRelative = transform.localPosition;
    }

    void Awake() { Init(); }

    void OnEnable()
    {
        Init();
        mAbsolute = transform.position;
    }

    void OnDisable()
    {
        if (mInit) transform.localPosition = mRelative;
    }

    void Update()
    {
        Transform parent = transform.parent;
        if (parent == null) return;
        float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        Vector3 target = parent.TransformPoint(mRelative);
        mAbsolute.x = Mathf.Lerp(mAbsolute.x, target.x, Mathf.Clamp01(delta * speed.x));
        mAbsolute.y = Mathf.Lerp(mAbsolute.y, target.y, Mathf.Clamp01(delta * speed.y));
        mAbsolute.z = Mathf.Lerp(mAbsolute.z, target.z, Mathf.Clamp01(delta * speed.z));
        transform.position = mAbsolute;
    }
}
