/*
 * Plays pooled particle effects where the brain reports hits, aimed along the push force. For the
 * local or non-networked character it also takes a splat pool from under the GUICamera-tagged
 * object, used for damage splats.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterBrain))]
public class CharacterFX : MonoBehaviour {


    private CharacterBrain brain;

    public PoolManager bloodPool;
    public PoolManager hitPool;
    public PoolManager splatPool;

    private void Awake()
    {
        brain = GetComponent<CharacterBrain>();

        if (brain != null)
        {
            // A null tno means the character is not networked; both that case and the owner's copy
            // get the splat pool.
            if (brain.tno == null || brain.tno.isMine)
            {
                GameObject GUICamera = GameObject.FindGameObjectWithTag("GUICamera");
                if (GUICamera)
                {
                    splatPool = GUICamera.GetComponentInChildren<PoolManager>();
                }
            }
        }
    }

    private void OnEnable()
    {
        // Subscribing in OnEnable and removing in OnDisable keeps a disabled component from
        // receiving hits.
        brain.onHit += OnHit;
    }

    private void OnDisable()
    {
        brain.onHit -= OnHit;
    }

    private void OnHit(Vector3 position, Vector3 force)
    {
        PoolObject fx = hitPool.GetObject();
        SetParticleFX(fx, position, force);
    }

    private void OnDamage(Vector3 position, Vector3 force, float damage)
    {
        PoolObject fx = bloodPool.GetObject();
        SetParticleFX(fx, position, force);

        // Splats are shown only on the owner's copy.
        if (brain.tno.isMine)
        {
            if (splatPool != null)
            {
                splatPool.GetObject();
            }
        }
    }


    void SetParticleFX(PoolObject fx, Vector3 position, Vector3 direction)
    {
        // Parented to the character, so the effect follows it after spawning.
        fx.transform.parent = transform;
        fx.transform.position = position;
        // LookAt takes a point, so the effect looks at the hit position moved along the force.
        fx.transform.LookAt(position + direction);
    }
}
