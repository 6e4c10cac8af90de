/*
 * Turns player input into commands for a character body and resolves combat between two
 * characters. On each EvaluateStates call it reads the input controller and packs the stick into a
 * camera-relative move. SendCommandToBody then passes that move on every call, but passes attack,
 * defend and roar only when they change, all through the RFC_ methods that drive the body. On the
 * hosting side a collision runs Hit, which picks block or damage from both bodies' states.
 * TakeDamage then lowers health through RFC_OnTakeDamage, which calls Dying once health reaches
 * healthThreshold; StartBrain must run first to set that threshold and the input.
 */
using UnityEngine;
using CallaRio;

public class CharacterBrain : AbstractBrain
{

    /// <summary>
    /// Raised by RFC_OnTakeDamage before health is stored; its third argument carries the new
    /// health value, not the damage amount.
    /// </summary>
    public delegate void OnDamage(Vector3 position, Vector3 force, float damage);
    public event OnDamage onDamage;
    /// <summary>
    /// Raised by RFC_OnBlock with the contact point and push-back force, before the body blocks.
    /// </summary>
    public delegate void OnHit(Vector3 position, Vector3 force);
    public event OnHit onHit;

    /// <summary>
    /// When set, both the Attack and Roar buttons roar, wishToAttack is never set from input, and
    /// the Attack button no longer needs a target in sight.
    /// </summary>
    public bool canOnlyRoar = false;
    /// <summary>
    /// When true and a target is in sight, the attack direction is the vector from this character
    /// to the closest target; otherwise it is the character's forward.
    /// </summary>
    public bool facingTargetOnAttack = true;
    /// <summary>
    /// After StickToWorldSpace, x holds the signed turn in -1..1 and z holds the squared stick
    /// length, plus one when running.
    /// </summary>
    protected Vector3 move;
    protected bool wishToAttack;
    protected bool wishToDefend;
    protected bool wishToRoar;
    protected bool wishToRun;
    /// <summary>
    /// The last* flags hold the values last sent, so attack, defend and roar go to the body only on
    /// a change.
    /// </summary>
    protected bool lastWishToAttack;
    protected bool lastWishToDefend;
    protected bool lastWishToRoar;
    /// <summary>
    /// Health at or below which RFC_OnTakeDamage calls Dying: 0 when param.canDie, 3 otherwise.
    /// </summary>
    protected float healthThreshold;
    private CharacterBrain[] players;
    public AbstractBrain petBody = null;

    /// <summary>
    /// Time.time of the last accepted hit. Because it starts at 0, hits in the first 0.4 s of play
    /// time are also ignored.
    /// </summary>
    protected float lastDamageTimeStamp;

    public override void StartBrain(CharacterBehaviour behave, Parameters param)
    {
        // Initialize Stats
        base.StartBrain(behave, param);

        // A character that cannot die is treated as dying at health 3, and EvaluateStates then
        // makes it back away from its opponent.
        if (param.canDie)
        {
            healthThreshold = 0;
        }
        else
        {
            healthThreshold = 3;
        }
        // Init Input
        InitInput();
    }

    /// <summary>
    /// Keeps an assigned controller or finds one in the scene; with none, input stays null and
    /// GetInput does nothing.
    /// </summary>
    protected virtual void InitInput()
    {
        if (input == null)
            input = FindObjectOfType<InputController>();

        if (input != null)
        {
            // Attack starts out pressable only if sight already has a target, and Pet is shown
            // only when a pet is attached.
            input.SetButton("Attack", sight.closestTarget != null);
            input.SetActiveButton("Pet", petBody != null);
        }
           
    }

    //Main brain cicle
    public override void EvaluateStates()
    {
        // Without a body there is nothing to drive.
        if (body == null)
            return;

        // Input is read only while the body is neither winning nor dying.
        if (!body.State.isWinning && !body.State.isDying)
        {
            GetInput();
            SendCommandToBody();
        }
        else
        {
            // A dying character that cannot die is steered away from the other CharacterBrain
            // instead of being controlled.
            if (body.State.isDying && !param.canDie)
            {
                // This scans the scene on every such call, and the loop keeps the last brain that
                // is not this one.
                players = FindObjectsOfType<CharacterBrain>();
                if (players.Length > 1)
                {
                    CharacterBrain opponent = null;
                    foreach (CharacterBrain other in players)
                    {
                        if (other != this)
                            opponent = other;
                    }

                    if (opponent != null)
                    {
                        Vector3 dirToOppo = opponent.transform.position - transform.position;
                        // Negated so the move points away from the opponent. It is a world direction,
                        // so it is first turned back by the camera's yaw that the conversion adds.
                        move = -dirToOppo.normalized;
                        move = WorldToStick(move);
                        StickToWorldSpace(transform, Camera.main.transform, ref move);
                        Debug.Log(move);
                        // The flee move goes out through the same path as player input.
                        SendCommandToBody();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reads both axes into move with y at 0, converts them, refreshes the Attack button, then
    /// stores the button wishes. Holding Pet makes petBody play its Winning.
    /// </summary>
    protected virtual void GetInput()
    {

        if (input != null)
        {
            move = new Vector3(input.GetAxis("Horizontal"), 0f, input.GetAxis("Vertical"));
            StickToWorldSpace(transform, Camera.main.transform, ref move);
            EnableAttackButton();
            if (canOnlyRoar)
            {
                wishToRoar = input.GetButton("Attack") || input.GetButton("Roar");
            }
            else
            {
                wishToAttack = input.GetButton("Attack");
                wishToRoar = input.GetButton("Roar");
            }
            wishToDefend = input.GetButton("Defend");
            
            if (petBody != null && input.GetButton("Pet"))
            {
                petBody.Winning();
            }
        }

    }

    /// <summary>
    /// Attack is pressable only while the body is not attacking, blocking, being damaged or
    /// defending, and, unless canOnlyRoar, only while a target is in sight.
    /// </summary>
    protected virtual void EnableAttackButton()
    {
        bool enable = !body.State.isAttacking && !body.State.isBlocking &&
                    !body.State.isDamaging && !body.State.isDefending;

        if (!canOnlyRoar)
            enable = enable && sight.closestTarget != null;

        if (input != null)
            input.SetButton("Attack", enable, false);
    }

    /// <summary>
    /// Turns a world direction back by the camera's yaw, the inverse of what StickToWorldSpace adds
    /// </summary>
    protected Vector3 WorldToStick(Vector3 dir)
    {
        // The camera forward is flattened to the ground plane. Example: with the camera facing +X,
        // a world direction of +X comes back as +Z, that is, a forward stick.
        Vector3 cameraDir = Camera.main.transform.forward;
        cameraDir.y = 0;
        return Quaternion.Inverse(Quaternion.FromToRotation(Vector3.forward, cameraDir)) * dir;
    }

    /// <summary>
    /// Convert the move inputs (the strafe) into world space related to camera
    /// </summary>
    /// <param name="root"> The root transform</param>
    /// <param name="cam">The camera</param>
    protected void StickToWorldSpace(Transform root, Transform cam, ref Vector3 move)
    {
        // A zero stick leaves move at zero, so the body gets no turn and no speed.
        if (move.magnitude == 0)
        {
            return;
        }

        Vector3 pivot = root.forward;
        Vector3 prevDir = move;

        // The squared length is used, so a diagonal stick (1,0,1) gives 2, or 3 when running.
        move.z = (wishToRun) ? prevDir.sqrMagnitude + 1 : prevDir.sqrMagnitude;

        Vector3 cameraDir = cam.forward;
        cameraDir.y = 0;

        // Rotates the stick by the camera's yaw so that stick-forward means camera-forward.
        Quaternion refShift = Quaternion.FromToRotation(Vector3.forward, cameraDir);
        Vector3 newDir = refShift * prevDir;
        // The sign of this cross product's y tells whether newDir lies left or right of the root's
        // forward.
        Vector3 axis = Vector3.Cross(newDir, pivot); //axis of rotation
        // Example with root and camera facing +Z: a right stick (1,0,0) gives axis.y -1 and an
        // angle of +90, so x = 0.5. A left stick gives -0.5, and straight back gives -1.
        float angle = Vector3.Angle(pivot, newDir) * (axis.y >= 0 ? -1.0f : 1.0f); // angle and direction

        angle /= 180; // a value between -1 and 1

        move.x = angle;
    }
	
    //sending comands to the behaviour
    protected virtual void SendCommandToBody()
    {

        // Move is forwarded on every call; attack and defend are sent together whenever either one
        // changes.
        RFC_OnMove(move);
        if (lastWishToAttack != wishToAttack || lastWishToDefend != wishToDefend)
        {
            // The direction to the target is not normalized.
            Vector3 dirAttack = (facingTargetOnAttack && sight.closestTarget != null)? sight.closestTarget.position - transform.position : transform.forward;
            RFC_OnGetButtons(wishToAttack, dirAttack, wishToDefend);
            lastWishToAttack = wishToAttack;
            lastWishToDefend = wishToDefend;
        }

        if (wishToRoar != lastWishToRoar)
        {
            // The last flag is updated before the send, and RFC_OnRoar also stores the value it
            // receives.
            lastWishToRoar = wishToRoar;
            RFC_OnRoar(wishToRoar);
        }

    }

    protected override void OnTouchObject(Collision collision, float angleBetweenObjects)
    {
        Hit(collision, angleBetweenObjects);
    }

    protected virtual Vector3 CalculatePushBackForce(Vector3 collisionContact, Parameters myParam, CharacterBrain opponent)
    {

        // Points from the opponent's position to the contact point, so the force pushes this
        // character away from the opponent.
        Vector3 dirPushBack = (collisionContact - opponent.transform.position).normalized;

        // Example: opponent strength 6 and weight 4, against my weight 2 and strength 4, gives 6/2
        // + 4/4 = 4.
        Vector3 pushBack = dirPushBack * ((opponent.param.strength / myParam.weight) + (opponent.param.weight / myParam.strength));

        return pushBack;
    }


    protected virtual float CalculateDamage(Parameters param, bool penalty)
    {
        // Example: strength 10, weight 10 and speed 10 give (8 + 6 + 3) / 10 = 1.7.
        float damage = ((param.strength * 0.8f) + (param.weight * 0.6f) + (param.speed * 0.3f)) / 10f;
        damage = CallaRio.PelleVio.Round(damage, 2);

        // With the penalty 1.7 becomes 1.87. Hit sets it when the victim was in its attacking
        // state without being an attacking threat.
        if (penalty)
        {
            damage = damage * 1.1f;
            Debug.Log("Hit by opponent during a pre or post Attack!");
        }
        
        return damage;

    }

    /// <summary>
    /// Takes the objects involved and calculate states and the damage received! Just the Host can call this.
    /// </summary>
    /// <param name="collision"></param>
    /// <param name="angleBetweenObjects"></param>
    protected virtual void Hit(Collision collision, float angleBetweenObjects)
    {

        // When not hosting, a collision changes nothing here.
        if (hosting)
        {
            AbstractCharacter opponent = collision.gameObject.GetComponentInParent<AbstractCharacter>();

            if (opponent == null)
            {
                Debug.Log("We hit something that is not suppose to be a opponent..." + collision.gameObject.name);
                return;
            }

            // The cast throws if the opponent's brain is not a CharacterBrain.
            CharacterBrain brainOppo = (CharacterBrain)opponent.brain;

            // These guards run before any force is computed: dying, mid-damage or blocking on
            // either side ends the hit.
            if (body.State.isDying || opponent.body.State.isDying)
                return;

            //Hit animation active or not interruptible (slow atks)
            if (body.State.isDamaging || opponent.body.State.isDamaging)
                return;

            // Block just defence for now
            if (opponent.body.State.isBlocking ||
                body.State.isBlocking)
            {
                return;
            }

            // Each push-back uses the other side's stats against the receiver's, from the same
            // first contact point.
            Vector3 pushBackMe = CalculatePushBackForce(collision.contacts[0].point, param, brainOppo);
            Vector3 pushBackOpponent = CalculatePushBackForce(collision.contacts[0].point, brainOppo.param, this);
            
            //Here only fight unblocked attacks!
            if (body.State.isAttackingThreat && opponent.body.State.isAttackingThreat)
            {
                Block(collision.contacts[0].point, pushBackMe);
                brainOppo.Block(collision.contacts[0].point, pushBackOpponent);
            }
            else if (body.State.isAttackingThreat)
            {
                if (opponent.body.State.isDefending)
                {
                    brainOppo.Block(collision.contacts[0].point, pushBackOpponent);
                }
                else
                {
                    brainOppo.TakeDamage(collision.contacts[0].point,
                                pushBackOpponent,
                                CalculateDamage(param, brainOppo.body.State.isAttacking));
                }
            }
            else if (opponent.body.State.isAttackingThreat)
            {
                // This mirrors the branch above, with the opponent as the threat.
                if (body.State.isDefending)
                {
                    Block(collision.contacts[0].point, pushBackMe);
                }
                else
                {
                    TakeDamage(collision.contacts[0].point,
                            pushBackMe,
                            CalculateDamage(opponent.param, body.State.isAttacking));
                }
            }
        }

    }

    protected virtual void Block(Vector3 position, Vector3 force)
    {
        RFC_OnBlock(position, force);
    }

    /// <summary>
    /// Returns false when the hit falls within 0.4 s of the last accepted one; overrides rely on
    /// this result.
    /// </summary>
    protected virtual bool TakeDamage(Vector3 position, Vector3 force, float damage)
    {

        if (Time.time - lastDamageTimeStamp < 0.4f)
        {
            Debug.Log("TakeDamage Double damage in less then 0.4s!Avoid!");
            return false;
        }


        lastDamageTimeStamp = Time.time;

        // Health is not clamped here, so it can go below zero.
        RFC_OnTakeDamage(position, force, (param.health - damage));

        return true;
    }

    /// <summary>
    /// Because of RequireReceiver, Unity logs an error if nothing on this object handles Death.
    /// </summary>
    protected virtual void Dying()
    {
        //Send to the controller
        gameObject.SendMessage("Death", SendMessageOptions.RequireReceiver);
        if (input != null)
            input.enabled = false;
    }

    /// <summary>
    /// Sight is switched off before the win is applied, so no further target is tracked.
    /// </summary>
    public override void Winning()
    {
        EnableSight(false);
        RFC_OnWinning();
    }

    // Connessione

    [TNet.RFC(ConstantKey.RFC_OnWinning)]
    public void RFC_OnWinning()
    {
        if (input != null)
            input.enabled = false;
        body.Winning();
    }

    [TNet.RFC(ConstantKey.RFC_OnRoar)]
    public void RFC_OnRoar(bool roar)
    {
        // body.Roar is called on every change, both when roaring starts and when it stops.
        wishToRoar = roar;

        body.Roar();
    }

    [TNet.RFC(ConstantKey.RFC_OnBlock)]
    public void RFC_OnBlock(Vector3 position, Vector3 force)
    {

        if (onHit != null)
            onHit(position, force);

        body.Block(force);
    }

    //Combat
    [TNet.RFC(ConstantKey.RFC_OnTakeDamage)]
    public void RFC_OnTakeDamage(Vector3 position, Vector3 force, float newHealth)
    {
        // Subscribers see the old param.health still in place, since the new value is written
        // after this call.
        if (onDamage != null)
            onDamage(position, force, newHealth);

        param.health = newHealth;

        // Example: health 4.2 hit for 1.7 leaves 2.5; a character that cannot die (threshold 3)
        // goes to Dying, while one that can die plays its damage reaction.
        if (param.health <= healthThreshold)
        {
            Dying();
        }
        else
        {

            body.Damage(force);
        }

        Debug.Log("TimeStamp: " + Time.time + " RFCTakeDamage: " + this.name + " NewHealth: " + newHealth);

    }

    [TNet.RFC(ConstantKey.RFC_OnGetButtons)]
    public void RFC_OnGetButtons(bool attack, Vector3 direction, bool defend)
    {
        // Attack and defend are always applied together, in this order.
        body.Attack(attack, direction);
        body.Defend(defend);
    }

    [TNet.RFC(ConstantKey.RFC_OnAttack)]
    public void RFC_OnAttack(bool attack, Vector3 direction)
    {
        // Stores the wish as well, so later change checks compare against it.
        wishToAttack = attack;
        Debug.Log("RFC_OnAttack called " + this.name + " " + attack);

        body.Attack(attack, direction);
    }

    [TNet.RFC(ConstantKey.RFC_OnDefend)]
    public void RFC_OnDefend(bool defend)
    {
        wishToDefend = defend;
        Debug.Log("RFC_OnDefend called " + this.name);
        body.Defend(defend);

    }

    [TNet.RFC(ConstantKey.RFC_OnSyncPosition)]
    public void RFC_SyncPosition(Vector3 position, Quaternion rotation)
    {
        // Writes the Rigidbody pose directly, moving it in one step rather than through forces.
        GetComponent<Rigidbody>().position = position;
        GetComponent<Rigidbody>().rotation = rotation;
    }

    [TNet.RFC(ConstantKey.RFC_OnMove)]
    public void RFC_OnMove(Vector3 moveInput)
    {
        // Keeps the received move, so later sends and the body use the same value.
        move = moveInput;
        body.Move(move);
    }

}
