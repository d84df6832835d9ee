/*
 * Adds a limited-charge explosion to a Character. While grabbed, either a touch outside the UI or
 * being hurt spends one charge to blow up. Explode plays the trigger, sound and effect, then
 * starts a Blast coroutine for every other collider with a Rigidbody2D inside the radius. Each
 * Blast is delayed by distance over m_waveSpeed, so the push spreads outward like a wave, and then
 * adds force and damages the body's first IHittable. SpecialUsed reports true unless the character
 * is grabbed with charges left.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Kamikaze-ish behavior
/// </summary>
[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(Collider2D))]

public class Kamikaze : Character
{
    [Range(0f, 32f)]
    [SerializeField]
    protected float m_explosionRadius;

    [Range(0f, 32768f)]
    [SerializeField]
    protected float m_explosionPower;

    /// <summary>
    /// The range starts above zero because Explode divides by this value to get each blast's delay.
    /// </summary>
    [Range(float.Epsilon, 32f)]
    [SerializeField]
    protected float m_waveSpeed;

    [Range(0f, 32768f)]
    [SerializeField]
    protected float m_explosionDamage;

    [Range(0, 16)]
    [SerializeField]
    protected int m_charges;

    [SerializeField]
    private GameObject m_explosionPRFB;

    [SerializeField]
    private AudioClip m_soundAttack;

    protected bool m_touchEnabled;

    public bool TouchEnabled
    {
        get { return m_touchEnabled; }
        set { m_touchEnabled = value; }
    }
    
    protected override void Awake_Inherit()
    {
        base.Awake_Inherit();

        m_touchEnabled = true;
    }

    protected override void Update_Inherit()
    {
        base.Update_Inherit();

        if (TouchEnabled)
        {
            foreach (Touch t in Input.touches)
            {
                if (t.phase == TouchPhase.Began)
                {
                        OnPointerDown(t.position, t.fingerId);
                }
            }
        }
    }

    public override void hurt()
    {
        // A hit while grabbed spends a charge on an explosion before the base class handles the
        // hurt.
        if (_State == State.Grabbed && m_charges > 0)
        {
            Explode();
            m_charges--;
        }

        base.hurt();
    }
    private void OnPointerDown(Vector2 position, int touchId)
    {
        // Touches over UI are ignored, so pressing an on-screen button does not set off a charge.
        if (_State == State.Grabbed && m_charges > 0 && !UIOverlap(position))
        {
            Explode();

            m_charges--;
        }
    }

    public virtual void Explode()
    {
        Explode(m_explosionRadius, m_explosionPower, m_waveSpeed);
    }

    public virtual void Explode(float radius, float power, float speed)
    {
        if (Animator != null)
        {
            Animator.SetTrigger("Explode");
        }

        if (m_soundAttack != null)
        {
            audio.clip = m_soundAttack;
            audio.Play();
        }

        if (m_explosionPRFB != null)
        {
            Instantiate(m_explosionPRFB, transform.position, m_explosionPRFB.transform.rotation);
        }

        Collider2D[] list = Physics2D.OverlapCircleAll(this.transform.position, radius);

        foreach (Collider2D item in list)
        {
            // Skips this character's own collider and anything without a Rigidbody2D to push.
            if (item.collider2D != collider2D && item.rigidbody2D != null)
            {
                Vector2 dir = item.transform.position - transform.position;

                Vector2 normalDir = dir.normalized;
                float distance = dir.magnitude;

                // Linear falloff: with radius 4 and power 100, a body 1 unit away gets 75, and one
                // on or past the edge (its collider still in the circle) gets 0.
                float finalpower = Mathf.Max(0f, 1.0f - (distance / radius)) * power;

                // The delay grows with distance: a body 2 units away with wave speed 4 is hit
                // after 0.5 s.
                StartCoroutine(Blast(item.rigidbody2D, normalDir * finalpower, transform.position, distance / speed));
            }
        }
    }
    protected virtual IEnumerator Blast(Rigidbody2D body, Vector2 force, Vector2 explosionCenter, float delay)
    {
        yield return new WaitForSeconds(delay);

        // The body may be destroyed during the wait; Unity's null check reports a destroyed object
        // as null, so it is skipped.
        if (body != null)
        {
            body.AddForceAtPosition(force, explosionCenter);

            IHittable hittable = null;

            foreach (var item in body.GetComponents<MonoBehaviour>())
                if (item is IHittable)
                {
                    hittable = (IHittable)item;
                    break;
                }

            if (hittable != null)
            {
                Vector2 objectPosition = body.transform.position;
                float distance = (objectPosition - explosionCenter).magnitude;
                // Damage uses the distance measured after the wait and falls off as 1 / distance.
                // With 100 damage, a body 2 units away takes 50 and one 0.5 units away takes 200.
                hittable.hit(m_explosionDamage / distance);
            }

        }
    }

    override public void eliminate()
    {
        base.eliminate();
    }

    public override bool SpecialUsed()
    {
        // True means no special is left: the character is not grabbed, or it has no charges.
        if (_State == State.Grabbed)
        {
            if (m_charges > 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        return true;

    }
}
