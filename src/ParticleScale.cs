/*
 * Tracks the product of all Scale factors so that Reset can undo them. After Scale(2) and
 * Scale(1.5), Reset scales by 1/3. Disabling always resets.
 */
using UnityEngine;
using CallaRio;

[ExecuteInEditMode]
public class ParticleScale : InactiveAfter {

	private float appliedScale = 1f;

	public void Scale(float scaleFactor)
	{
		appliedScale *= scaleFactor;
		IZUtility.ParticlesScale(gameObject, scaleFactor);
	}

	public void Reset()
	{
		IZUtility.ParticlesScale(gameObject, 1f / appliedScale);
		appliedScale = 1f;
	}

	protected override void OnDisable ()
	{
		base.OnDisable ();
		Reset();
	}

}
