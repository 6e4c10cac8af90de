/*
 * Networked form of the character brain built on TNet. Commands go out with tno.Send so that every
 * peer runs the same RFC_ methods, and only the hosting owner resolves hits. StartBrain defers the
 * base start until the game is in a channel or in the S_SnapShare scene. Input is wired only on
 * the owner's copy, and copies owned by others smooth their pose through the lag components.
 * Block, TakeDamage and Winning run locally first and are then repeated on the other peers.
 */
using UnityEngine;
using CallaRio;
using System.Collections;

[RequireComponent(typeof(SyncTransform))]
public class CharacterBrainLANAR : CharacterBrain
{

    [SerializeField]
    protected bool onlyOwnerCanSync = true;

    protected SyncTransform syncTrans;

    protected bool isConnected;

    public override void StartBrain(CharacterBehaviour behave, Parameters param)
    {
        isConnected = TNManager.isInChannel || Application.loadedLevelName == ConstantKey.S_SnapShare;
        // Elsewhere the base start runs only after a channel is joined, so stats and input are not
        // ready before then.
        StartCoroutine(waitForConnection(behave, param));

        // True only on the host's own character, so a single copy resolves each hit.
        hosting = TNManager.isHosting && tno.isMine;
        syncTrans = GetComponent<SyncTransform>();

        // Lag smoothing is on only for copies owned by another player.
        EnableLag(!tno.isMine);
    }

    protected IEnumerator waitForConnection(CharacterBehaviour behave, Parameters param)
    {
        // Polls once a frame. StartCoroutine runs up to the first yield, so when already connected
        // the base start finishes inside this call.
        while (!isConnected && !TNManager.isInChannel)
            yield return null;

        base.StartBrain(behave, param);
    }

    public void EnableLag(bool enable)
    {
        // Both components must exist among the children, or this throws.
        GetComponentInChildren<LagPosition>().enabled = enable;
        GetComponentInChildren<LagRotation>().enabled = enable;
    }

    protected override void InitInput()
    {
        isConnected = TNManager.isInChannel || Application.loadedLevelName == ConstantKey.S_SnapShare;
        if (isConnected)
        {
            // Only the owner's copy gets an input controller; other copies keep input null, so
            // GetInput skips them.
            if (isConnected && tno.isMine)
            {
                base.InitInput();
            }
        }
    }

    protected override void SendCommandToBody()
    {
        if (isConnected)
        {
            // With onlyOwnerCanSync set, copies this peer does not own send nothing.
            if (!onlyOwnerCanSync || tno.isMine)
            {
                // AllSaved also reaches this peer, so the local body moves through the same RFC;
                // move is sent on every call.
                tno.Send(ConstantKey.RFC_OnMove, TNet.Target.AllSaved, move);

                if (lastWishToAttack != wishToAttack || lastWishToDefend != wishToDefend)
                {
                    Vector3 dirAttack = (facingTargetOnAttack && sight.closestTarget != null) ? sight.closestTarget.position - transform.position : transform.forward;
                    tno.Send(ConstantKey.RFC_OnGetButtons, TNet.Target.AllSaved, wishToAttack, dirAttack, wishToDefend);
                    lastWishToAttack = wishToAttack;
                    lastWishToDefend = wishToDefend;
                }

                if (wishToRoar != lastWishToRoar)
                {
                    lastWishToRoar = wishToRoar;
                    tno.Send(ConstantKey.RFC_OnRoar, TNet.Target.AllSaved, wishToRoar);
                }
            }
        }
    }


    //Combat
    /// <summary>
    /// Takes the objects involved and calculate states and the damage received! Just the Host can call this.
    /// </summary>
    /// <param name="collision"></param>
    /// <param name="angleBetweenObjects"></param>
    protected virtual void Hit(Collision collision, float angleBetweenObjects)
    {
        base.Hit(collision, angleBetweenObjects);
    }

    protected override void Block(Vector3 position, Vector3 force)
    {
        base.Block(position, force);

        // OthersSaved is used because the base call has already run RFC_OnBlock locally.
        tno.Send(ConstantKey.RFC_OnBlock, TNet.Target.OthersSaved, position, force);
    }

    protected override bool TakeDamage(Vector3 position, Vector3 force, float damage)
    {

        // Computed before the base call because its RFC_OnTakeDamage overwrites param.health.
        // Example: health 8 hit for 1.7 gives 6.3; computing it afterwards would give 4.6.
        float newHealth = param.health - damage;

        if (base.TakeDamage(position, force, damage))
        {
            // Other peers get the new health only for hits accepted locally.
            tno.Send(ConstantKey.RFC_OnTakeDamage, TNet.Target.OthersSaved, position, force, newHealth);
            return true;
        }

        return false;
    }

    public override void Winning()
    {
        base.Winning();
        // The base call has already applied the win locally, so only the other peers are told.
        tno.Send(ConstantKey.RFC_OnWinning, TNet.Target.OthersSaved);
    }


    void OnNetworkPlayerLeave(TNet.Player player)
    {
        // When a player other than this object's owner leaves, the sighted objects are forgotten.
        if (player != null && tno.ownerID != player.id && sight != null && sight.sightingObjects != null)
        {
            sight.sightingObjects.Clear();
        }
    }
}
