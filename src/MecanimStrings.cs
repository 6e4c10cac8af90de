/*
 * Holds readable Animator state and parameter names as strings. Unity serializes neither constants
 * nor static fields, so every value here comes from the code and none can be set in the Inspector.
 * Only StateBeginFly and StateEndFly can be read outside the class.
 */
using UnityEngine;

[System.Serializable]
public class MecanimStrings
{
    [SerializeField]
    private const string StateGrounded = "Base Layer.Grounded";
    [SerializeField]
    private const string StateDamage = "Base Layer.Damage";
    [SerializeField]
    private const string StateAttackStart = "Base Layer.AttackStart";
    [SerializeField]
    private const string StateAttackEnd = "Base Layer.AttackEnd";
    [SerializeField]
    private const string StateAttackThreat = "Base Layer.AttackThreat";
    [SerializeField]
    private const string StateBlock = "Base Layer.Block";
    [SerializeField]
    private const string StateDefendStart = "Defend.DefendStart";
    [SerializeField]
    private const string StateDefendEnd = "Defend.DefendEnd";
    [SerializeField]
    private const string StateDefendWait = "Defend.DefendWait";
    [SerializeField]
    private const string StateDeath = "Base Layer.Death";

    /// <summary>
    /// These are public, static and not read-only, so any code can reassign them. Unlike the paths
    /// above, they have no layer prefix.
    /// </summary>
    [SerializeField]
    public static string StateBeginFly = "FlyStart";
    [SerializeField]
    public static string StateEndFly = "FlyStop";

    /// <summary>
    /// These are the same parameter names that HashID hashes, so both must stay in step with the
    /// Animator.
    /// </summary>
    [SerializeField]
    private const string FloatForward = "forward";
    [SerializeField]
    private const string FloatTurn = "turn";

    [SerializeField]
    private const string BoolDefend = "defend";
    [SerializeField]
    private const string BoolAttack = "attack";
    [SerializeField]
    private const string BoolDamage = "damage";
    [SerializeField]
    private const string BoolBlock = "block";
}
