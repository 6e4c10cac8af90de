/*
 * Sizes the object to a texture's aspect ratio and applies that texture, keeping the shorter side
 * at sizeMultiplier and the depth at fixedDepth.
 */
using UnityEngine;

public class Item : MonoBehaviour {
	
	public float width = 1;
	public float height = 1;


    public float sizeMultiplier = 1.0f;
    public float fixedDepth = 0.2f;

    // Matching variable with data
    [HideInInspector]
    public string texturePath = string.Empty;


    public virtual void SetItem(Texture texture, string texturePath)
    {

        float ratio = (float)texture.width / (float)texture.height;
        // With sizeMultiplier 1, a 200x100 texture gives ratio 2, so width 2 and height 1; a
        // 100x200 texture gives width 1 and height 2. A square texture takes the else branch and
        // comes out 1 by 1.
        if (ratio > 1.0f)
        {
            width = ratio * sizeMultiplier;
            height = 1.0f * sizeMultiplier;            

        }
        else
        {
            width = 1.0f * sizeMultiplier;
            height = (float)texture.height / (float)texture.width * sizeMultiplier;
        }

        transform.localScale = new Vector3(width, height, fixedDepth);
        GetComponent<Renderer>().material.mainTexture = texture;
        this.texturePath = texturePath;
    }
}
