/*
 * Item with a separate frame object that can be tinted. Loading a texture resets the frame to the
 * shared default color, and SetColorFrame stores the color and applies it to every Renderer in the
 * frame, including the frame's own.
 */
using UnityEngine;

public class ItemFrame : Item {
    public static Color defaultFrameColor = new Color(0.16f, 0.16f, 0.16f, 1.0f);

    public GameObject frame;
    public Color color;


    public override void SetItem(Texture texture, string texturePath)
    {
        base.SetItem(texture, texturePath);
        SetColorFrame(defaultFrameColor);
    }


    public void SetColorFrame(Color color)
    {
        this.color = color;
        Renderer[] renderers = frame.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].material.color = color;
        }        
    }

}
