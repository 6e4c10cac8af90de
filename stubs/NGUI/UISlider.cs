// Stand-in for NGUI's UISlider (UI library): a value from 0 to 1 shown by its foreground widget.
using UnityEngine;

public class UISlider : MonoBehaviour
{
    [SerializeField] UIWidget mFG;
    [SerializeField] float mValue = 1f;

    public UIWidget foregroundWidget { get { return mFG; } set { mFG = value; } }

    public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}
