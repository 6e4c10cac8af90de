// Stand-in for NGUI's LagRotation (UI library add-on): while enabled, the object turns after its
// parent with a lag; disabled, it keeps its rotation under the parent.
using UnityEngine;

public class LagRotation : MonoBehaviour
{
    public float speed = 10f;
    public bool ignoreTimeScale = false;

    Quaternion mRelative;
    Quaternion mAbsolute;
    bool mInit = false;

    void Init()
    {
        if (mInit) return;
        mInit = true;
        mRelative = transform.localRotation;
    }

    void Awake() { Init(); }

    void OnEnable()
    {
        Init();
        mAbsolute = transform.rotation;
    }

    void OnDisable()
    {
        if (mInit) transform.localRotation = mRelative;
    }

    void Update()
    {
        Transform parent = transform.parent;
        if (parent == null) return;
        float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        mAbsolute = Quaternion.Slerp(mAbsolute, parent.rotation * mRelative, Mathf.Clamp01(delta * speed));
        transform.rotation = mAbsolute;
    }
}
