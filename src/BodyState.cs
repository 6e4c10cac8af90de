/*
 * Holds the flags describing what a character's body is doing each frame; CharacterBehaviour
 * rewrites most of them from the animator, and Reset turns flags off for reuse.
 */
using UnityEngine;

[System.Serializable]
public class BodyState {

    public bool isMoving, isRunning;
    public bool isAttacking, isAttackingThreat, isDefending, isBlocking, isDamaging, isHitting;
    public bool isDying, isWinning;
    public bool isRightFoot, isLeftFoot;

    public void Reset()
    {
        isAttacking = false;
        isAttackingThreat = false;
        isMoving = false;
        isRunning = false;
        isDefending = false;
        isDamaging = false;
        isHitting = false;
        isDying = false;
        isWinning = false;
        isRightFoot = false;
    }

}
