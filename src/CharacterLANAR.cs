/*
 * When born on a tracked marker, parents and scales the networked character onto it, numbers the
 * players, names the object, and hides it while the marker is not tracked. One frame later it sets
 * the numbers again and registers with the GameController.
 */
using UnityEngine;
using System.Collections;

public class CharacterLANAR : Character {

    public bool isRemote = false;

    private TrackableEventHandler trackableEvent;

    public override void Born()
    {
        base.Born();

        trackableEvent = GameObject.FindObjectOfType<TrackableEventHandler>();

        if (trackableEvent != null)
        {
            // Both peers agree on the numbering: the host's own character is 1 and the client's
            // own is 2, so on the client its own copy is 2 and the remote one is 1.
            if (TNManager.isHosting)
            {
                param.playerNumber = (brain.tno.isMine) ? 1 : 2;
            }
            else
            {
                param.playerNumber = (brain.tno.isMine) ? 2 : 1;
            }

            // The coroutine runs up to its first yield now and resumes on the next frame.
            StartCoroutine(WaitingForPlayerBorn());

            transform.parent = trackableEvent.transform;
            

            transform.localPosition = new Vector3(transform.localPosition.x, 0.01f, transform.localPosition.z);
            transform.localScale = Vector3.one * param.scaleModelFactor;

            isRemote = !brain.tno.isMine;

            // The owner's copy is named after this peer's player ID; other copies are named
            // "isRemote".
            name = (brain.tno.isMine) ? TNManager.playerID.ToString() : "isRemote";

            // Inactive children are included, so every renderer stays hidden until tracking turns
            // them back on.
            if (!trackableEvent.isTracking)
            {
                Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
                foreach(Renderer renderer in renderers )
                {
                    renderer.enabled = false;
                }                
            }
        }
    }

    IEnumerator WaitingForPlayerBorn()
    {
        // Waits one frame before repeating the numbering and registering the player.
        yield return null;

        if (TNManager.isHosting)
        {
            param.playerNumber = (brain.tno.isMine) ? 1 : 2;
        }
        else
        {
            param.playerNumber = (brain.tno.isMine) ? 2 : 1;
        }

        GameController gameController = GameObject.FindObjectOfType<GameController>();
        if (gameController != null)
        {
            gameController.SetPlayer(this);
        }

    }

        
}
