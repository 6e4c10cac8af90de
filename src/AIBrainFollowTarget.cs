using UnityEngine;
using CallaRio;

/// <summary>
/// Brain that only follows the target along the navmesh, with no attack or defend choice.
/// </summary>
[RequireComponent(typeof(UnityEngine.NavMeshAgent))]
public class AIBrainFollowTarget : CharacterBrain {

    public AbstractCharacter target;

    public UnityEngine.NavMeshAgent agent { get; private set; } // the navmesh agent component

    Vector3 targetPos;
    public float targetChangeTolerance = 1.0f;

    /// <summary>
    /// Never cleared in this class, so every path refresh sets a destination.
    /// </summary>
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
            // The path is refreshed only once the target has moved more than
            // targetChangeTolerance, which avoids a new path request every frame.
            if ((target.transform.position - targetPos).magnitude > targetChangeTolerance)
            {
                targetPos = target.transform.position;
                if (doAction)
                    agent.SetDestination(targetPos);
            }
            // Moves the agent back onto the body, since movement comes from root motion.
            agent.transform.position = transform.position;
            move = agent.desiredVelocity;

            // Converts the agent velocity into the input frame the behaviour expects, relative to
            // the character. It is a world direction, so it is first turned back by the camera's
            // yaw that the conversion adds.
            move = WorldToStick(move);
            StickToWorldSpace(this.transform, Camera.main.transform, ref move);

        }
        else
        {
            // With no target the brain asks for no movement.
            move = Vector3.zero;
        }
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
