/*
 * The shared base for ground demons. It holds the fields subclasses fill in Awake and provides the
 * return-to-spawn walk, hero trigger tracking and attack timing, while subclasses supply Update,
 * Chase, the flips and GetDamage. An attack sets state 2, blocks movement for 1.2 s and allows the
 * next attack only after 2 s.
 */
using System.Collections;
using UnityEngine;

public class WalkingDemon : Entity
{
    public float speed;
    public bool chase;

    [Space(10)]
    public Transform attackPos;
    protected PolygonCollider2D attackPosCollider;
    protected bool isAttacking;
    protected bool isRecharged = true;
    protected bool isDying;
    protected bool isOnTrigger;
    /// <summary>
    /// Only x is stored; returning home keeps the current y.
    /// </summary>
    protected float startingPointX;
    public LayerMask hero;

    protected Animator anim;
    protected GameObject samurai;
    protected GameObject archer;
    protected SpriteRenderer sprite;
    protected BoxCollider2D bc;

    protected void ReturnStartPosition()
    {
        // Sets walk state, which CheckPositionIdle's caller replaces with idle once the demon
        // arrives.
        anim.SetInteger("state", 1);

        transform.position = Vector2.MoveTowards(transform.position,
                new Vector2(startingPointX, transform.position.y), speed * Time.deltaTime);
    }

    protected bool CheckPositionIdle()
    {
        // Exact equality works because MoveTowards lands precisely on its target rather than near
        // it.
        if((Vector2)transform.position == new Vector2(startingPointX, transform.position.y))
        {
            return true;
        }
        return false;
    }

    protected IEnumerator HeroOnAttack(Collider2D hero)
    {
        var heroColor = hero.GetComponentInChildren<SpriteRenderer>();
        heroColor.color = new Color(1.0f, 0.4375f, 0.4375f);
        yield return new WaitForSeconds(0.2f);
        heroColor.color = new Color(1f, 1f, 1f);
    }

    protected void OnTriggerEnter2D(Collider2D collision)
    {
        if (samurai != null && !isDying)
        {
            // Entering while still on cooldown does not arm an attack; exit clears the flag
            // regardless of cooldown.
            if (isRecharged && collision.gameObject == Hero.Instance.gameObject)
            {
                isOnTrigger = true;

            }
        }

        if (archer != null && !isDying)
        {

            if (isRecharged && collision.gameObject == ArcherHero.Instance.gameObject)
            {
                isOnTrigger = true;
            }
        }
    }

    protected void OnTriggerExit2D(Collider2D collision)
    {
        if (samurai != null && !isDying)
        {
            if (collision.gameObject == Hero.Instance.gameObject)
            {
                isOnTrigger = false;
            }
        }

        if (archer != null && !isDying)
        {

            if (collision.gameObject == ArcherHero.Instance.gameObject)
            {
                isOnTrigger = false;
            }
        }
    }

    protected void TriggerStay()
    {
        if (!isDying)
        {
            if (isRecharged)
            {
                // Because isOnTrigger stays true while the hero remains inside, TriggerStay fires
                // a new attack each time the cooldown ends.
                anim.SetInteger("state", 2);
                isAttacking = true;
                isRecharged = false;

                StartCoroutine(AttackAnimation());
                StartCoroutine(AttackCooldown());
            }
        }
    }

    protected IEnumerator AttackAnimation()
    {
        // Movement resumes 0.8 s before the next attack is allowed, since the cooldown lasts 2 s.
        yield return new WaitForSeconds(1.2f);
        isAttacking = false;

    }

    protected IEnumerator AttackCooldown()
    {
        yield return new WaitForSeconds(2f);
        isRecharged = true;
    }
}
