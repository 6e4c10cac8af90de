/*
 * On Born, parents the character under the scene's TrackableEventHandler if one exists, sets its
 * local height to 0.01 while keeping local x and z, and scales it uniformly by
 * param.scaleModelFactor.
 */
using UnityEngine;

public class CharacterCustomize : AbstractCharacter {

    private TrackableEventHandler trackableEvent;

    public override void Born()
    {
        base.Born();

        trackableEvent = GameObject.FindObjectOfType<TrackableEventHandler>();

        if (trackableEvent != null)
        {
            transform.parent = trackableEvent.transform;
            transform.localPosition = new Vector3(transform.localPosition.x, 0.01f, transform.localPosition.z);
            transform.localScale = Vector3.one * param.scaleModelFactor;
        }
    }
}
