// Stand-in for NGUI's UITexture (UI library): a widget showing a texture through a uv rectangle.
using UnityEngine;

public class UITexture : UIWidget
{
    [SerializeField] Texture mTexture;
    [SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);

    public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }

    public Rect uvRect { get { return mRect; } set { mRect = value; } }
}
