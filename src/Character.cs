/*
 * On death, applies the speed-based animation rate and disables look-at first.
 */
using UnityEngine;

public class Character : AbstractCharacter
{
    public override void Death()
    {
        body.SetSpeedParameter(param.speed);
        GetComponent<FBBIKController>().DisableLookAt();
        base.Death();
    }
}
