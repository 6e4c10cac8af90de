using UnityEngine;
using CallaRio;
using System.Collections;

/// <summary>
/// Opponent brain that chases the target along the navmesh and, when close, randomly picks attack
/// or defend.
/// </summary>
[RequireComponent(typeof(UnityEngine.NavMeshAgent))]
public class AIBrain : CharacterBrain {

    public AbstractCharacter target;

    /// <summary>
    /// lastAttackTimestamp is written but never read in this class.
    /// </summary>
    float lastAttackTimestamp, lastDefenceTimestamp;
    bool waitNextAction;

    public UnityEngine.NavMeshAgent agent { get; private set; } // the navmesh agent component

    Vector3 targetPos;
    public float targetChangeTolerance = 1.0f;

    /// <summary>
    /// Chance in percent that a decision is an attack; 30 means about 30 attacks and 70 defences in
    /// 100 decisions.
    /// </summary>
    [Range(0, 100), Tooltip("[0 defensive, 100 agressive]")]
    public int tacticPercentage = 50;
    [Range(0, 5), Tooltip("Lower value many actions, higher value few actions")]
    public float timeBeforeNextAction = 1.0f;
    [Range(0, 100), Tooltip("Minimum distance to try to attack")]
    public float attackDistance = 6.0f;
    [Range(0, 5), Tooltip("Minimum amount of time for a defence action")]
    public float defenceTime = 1.0f;

    bool doAction = true;

    public override void StartBrain(CharacterBehaviour behave, Parameters param)
    {
        base.StartBrain(behave, param);
        hosting = false;
    }

    protected override void InitInput()
    {
        agent = GetComponent<UnityEngine.NavMeshAgent>();
    }

    // helper to compute the angle between two vector, angle sign get fixed using reference vector
    private float FindAngle(Vector3 fromVector, Vector3 toVector, Vector3 upVector)
    {
        if (toVector == Vector3.zero)
            return 0f;
        float angle = Vector3.Angle(fromVector, toVector);
        Vector3 normal = Vector3.Cross(fromVector, toVector);
        angle *= Mathf.Sign(Vector3.Dot(normal, upVector));
        angle *= Mathf.Deg2Rad;
        return angle;
    }

    protected override void GetInput()
    {
        // compute move vector
        if (target != null)
        {
            // The path is recomputed only once the target has moved more than the tolerance, so no
            // new path is requested every frame.
            if ((target.transform.position - targetPos).magnitude > targetChangeTolerance)
            {
                // No new destination is set while waiting between actions, and targetPos is kept, so
                // the move is seen again once the wait is over; the flags below are still cleared and
                // the wait is cut short.
                if (doAction)
                {
                    targetPos = target.transform.position;
                    agent.SetDestination(targetPos);
                }
                // Clearing this ends WaitBeforeNextAction on its next step, so a moving target
                // allows a fresh decision.
                waitNextAction = false;
                wishToDefend = false;
                wishToAttack = false;

            }
            // Keeps the agent in step with the body, because movement comes from root motion and
            // not from the agent.
            agent.transform.position = transform.position;
            move = agent.desiredVelocity;
            // The agent's velocity is a world direction, so it is first turned back by the camera's
            // yaw that the conversion adds.
            move = WorldToStick(move);

            StickToWorldSpace(this.transform, Camera.main.transform, ref move);

        }
        else
        {
            move = Vector3.zero;
        }

        // think
        wishToAttack = false;

        // Decides only when the closest seen target is within attackDistance; with nothing in
        // sight the wish flags stay as they were.
        if (sight.closestTarget != null && Vector3.Distance(sight.closestTarget.position, transform.position) < attackDistance)
        {
            // Defending lasts at least defenceTime seconds before it is released here.
            if (Time.time - lastDefenceTimestamp > defenceTime)
            {
                wishToDefend = false;
            }
            if (doAction)
            {
                // Random.Range with ints excludes the top, giving 0 to 99, so tacticPercentage 100
                // always attacks and 0 never does.
                int randomAct = Random.Range(0, 100);
                if (randomAct < tacticPercentage)
                {
                    wishToAttack = true;
                    wishToDefend = false;
                    lastAttackTimestamp = Time.time;
                }
                else
                {
                    wishToAttack = false;
                    wishToDefend = true;
                    lastDefenceTimestamp = Time.time;
                }
                // Blocks new decisions until WaitBeforeNextAction finishes or the target moves.
                doAction = false;
                StartCoroutine(WaitBeforeNextAction());
            }
        }

    }

    /// <summary>
    /// Waits about timeBeforeNextAction seconds of game time, then allows the next decision.
    /// </summary>
    IEnumerator WaitBeforeNextAction()
    {
        float t = 0f;
        waitNextAction = true;
        // The loop also stops early when GetInput clears waitNextAction.
        while (waitNextAction)
        {
            t += Time.deltaTime;
            if (t > timeBeforeNextAction)
            {
                waitNextAction = false;
            }
            yield return null;
        }
        doAction = true;
    }

    public override void StopBrain()
    {
        base.StopBrain();
        agent.Stop(true);
    }

    public void SetTarget(AbstractCharacter target)
    {
        this.target = target;
    }
}
