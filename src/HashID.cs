/*
 * Precomputes Animator hashes once, when the class is first used, so Animator calls and state
 * checks can pass ints instead of strings. The state entries hash full paths of the form
 * "Layer.State", so they only match if the prefix and state name equal the controller's exactly. A
 * renamed state yields a hash that matches nothing, with no error.
 */
using UnityEngine;

[System.Serializable]
public class HashID
{
    /// <summary>
    /// These are full-path hashes, to be compared with the full path hash of the current state.
    /// "Attack." and "Defend." are prefixes separate from "Base Layer.", so states under them need
    /// their own layer or sub-machine names to match.
    /// </summary>
    public static int StateGrounded = Animator.StringToHash ("Base Layer.Grounded");
    public static int StateDamage = Animator.StringToHash ("Base Layer.Damage");
    public static int StateAttackStart = Animator.StringToHash ("Attack.AttackStart");
    public static int StateAttackEnd = Animator.StringToHash ("Attack.AttackEnd");
    public static int StateAttackThreat = Animator.StringToHash ("Attack.AttackThreat");
    public static int StateBlock = Animator.StringToHash ("Base Layer.Block");
    public static int StateDefendStart = Animator.StringToHash ("Defend.DefendStart");
    public static int StateDefendEnd = Animator.StringToHash ("Defend.DefendEnd");
    public static int StateDefendWait = Animator.StringToHash ("Defend.DefendWait");
    public static int StateDeath = Animator.StringToHash ("Base Layer.Death");
    public static int StateWinning = Animator.StringToHash ("Base Layer.Winning");
    public static int StateBeginFly = Animator.StringToHash ("Base Layer.BeginFly");
    public static int StateEndFly = Animator.StringToHash ("Base Layer.EndFly");

    /// <summary>
    /// These are parameter names, not states, so they carry no layer prefix. The names are
    /// case-sensitive: "TAttack" and "tattack" hash differently.
    /// </summary>
    public static int TransStartDamage = Animator.StringToHash ("TStartDamage");
    public static int TransEndDamage = Animator.StringToHash ("TEndDamage");
    public static int TransStartBlock = Animator.StringToHash ("TStartBlock");
    public static int TransEndBlock = Animator.StringToHash ("TEndBlock");
    public static int TransDefend = Animator.StringToHash ("TDefend");
    public static int TransAttack = Animator.StringToHash ("TAttack");

    /// <summary>
    /// The lowercase names must match the Animator's float and bool parameters exactly.
    /// </summary>
    public static int FloatForward = Animator.StringToHash ("forward");
    public static int FloatTurn = Animator.StringToHash ("turn");

    public static int FloatRightFootStep = Animator.StringToHash ("RightFootCurve");
    public static int FloatLeftFootStep = Animator.StringToHash ("LeftFootCurve");

    public static int BoolDefend = Animator.StringToHash ("defend");
    public static int BoolAttack = Animator.StringToHash ("attack");
    public static int BoolDamage = Animator.StringToHash ("damage");
    public static int BoolBlock = Animator.StringToHash ("block");
}
