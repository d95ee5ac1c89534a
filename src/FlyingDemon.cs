/*
 * A flying enemy that looks up the heroes by tag every frame. It either flies toward a hero while
 * its chase flag is set from outside, or drifts back to where it spawned. Trigger enter and exit
 * with the hero's collider toggle isOnTrigger, and while that flag is set Update calls
 * TriggerStay. TriggerStay starts an attack that two coroutines time: isAttacking clears after 0.6
 * s and isRecharged after 1 s. GetDamage ends the demon at zero lives, adds a coin and destroys
 * the object half a second later.
 */
using System.Collections;
using UnityEngine;

public class FlyingDemon : Entity
{
    public float speed;
    public bool chase;

    [Space(10)]
    public Transform attackPos;
    /// <summary>
    /// Taken from attackPos in Awake; both Flip methods rewrite its offset and radius so the hit
    /// probe in OnAttack sits on the side the demon faces.
    /// </summary>
    private CircleCollider2D attackPosCollider;
    private bool isAttacking;
    private bool isRecharged = true;
    private bool isDying;
    private bool isOnTrigger;
    public float attackRange;
    public LayerMask hero;

    /// <summary>
    /// Spawn coordinates recorded in Awake; ReturnStartPosition moves back to them and
    /// FlipByStartingPoint faces by them.
    /// </summary>
    float startingPointX;
    float startingPointY;

    Animator anim;
    GameObject samurai;
    GameObject archer;
    SpriteRenderer sprite;
    CircleCollider2D cc;

    private void Awake()
    {
        sprite = GetComponentInChildren<SpriteRenderer>();
        startingPointX = transform.position.x;
        startingPointY = transform.position.y;
        attackPosCollider = attackPos.GetComponent<CircleCollider2D>();
        anim = GetComponent<Animator>();
        cc = GetComponent<CircleCollider2D>();
    }

    private void Start()
    {
        lives = 1;
    }

    private void Update()
    {
        // Re-queried each frame; a tag with no object yields null, and every branch below and the
        // trigger handlers use that null to decide which hero type is in play.
        samurai = GameObject.FindGameObjectWithTag("Samurai");
        archer = GameObject.FindGameObjectWithTag("Archer");

        if (!isDying)
        {
            // TriggerStay runs before the isAttacking check, so on the frame an attack starts the
            // idle state and movement below are skipped and state 1 stays set.
            if (isOnTrigger)
            {
                TriggerStay();
            }
            if (!isAttacking)
            {
                anim.SetInteger("state", 0);
                if (chase)
                {
                    if (samurai != null)
                    {
                        Chase(samurai);
                        FlipByPlayer(samurai);
                    }

                    // With both heroes present, both Chase calls move the demon and the archer's
                    // flip runs last, so it decides the facing.
                    if (archer != null)
                    {
                        Chase(archer);
                        FlipByPlayer(archer);
                    }
                }
                else
                {
                    ReturnStartPosition();
                    FlipByStartingPoint();
                }
            }
        }
    }

    private void Chase(GameObject player)
    {
        // The target is 1.19 above the hero's position, and movement stops within 1.2 units of it.
        // For example, with the hero at (5,0) and the demon at (5,2) the distance is 0.81, so the
        // demon stays put.
        if (Vector2.Distance(transform.position, new Vector2(player.transform.position.x, player.transform.position.y + 1.19f)) > 1.2f)
        {
            transform.position = Vector2.MoveTowards(transform.position,
                new Vector2(player.transform.position.x, player.transform.position.y + 1.19f), speed * Time.deltaTime);
        }
    }

    private void ReturnStartPosition()
    {
        // No stop test is needed, because MoveTowards never overshoots and settles exactly on the
        // spawn point.
        transform.position = Vector2.MoveTowards(transform.position,
                new Vector2(startingPointX, startingPointY), speed * Time.deltaTime);

    }

    private void OnAttack()
    {

        // The local hero shadows the field; this.hero is the layer mask that limits the overlap to
        // hero colliders.
        Collider2D hero = Physics2D.OverlapCircle(attackPosCollider.bounds.center, attackRange, this.hero);

        if (hero != null)
        {
            StartCoroutine(HeroOnAttack(hero));

            // The component fetched depends on which tag currently exists in the scene, not on the
            // collider that was hit.
            if (samurai != null)
                hero.GetComponent<Hero>().GetDamage();

            if (archer != null)
                hero.GetComponent<ArcherHero>().GetDamage();

        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (samurai != null && !isDying)
        {
            // Entering only arms the attack when recharged, so entering during cooldown leaves
            // isOnTrigger false, while exit clears it either way.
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

    private void OnTriggerExit2D(Collider2D collision)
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

    private void TriggerStay()
    {
        if (!isDying)
        {
            if (isRecharged)
            {
                anim.SetInteger("state", 1);
                isAttacking = true;
                // Cleared here and set again by AttackCooldown after 1 s, so attacks repeat at
                // most once a second while the hero stays inside.
                isRecharged = false;

                StartCoroutine(AttackAnimation());
                StartCoroutine(AttackCooldown());

            }
        }
    }

    private IEnumerator AttackAnimation()
    {
        yield return new WaitForSeconds(0.6f);
        isAttacking = false;
    }

    private IEnumerator AttackCooldown()
    {
        yield return new WaitForSeconds(1f);
        isRecharged = true;
    }

    /// <summary>
    /// Tints the hit hero's sprite red for 0.2 s, then sets it to plain white.
    /// </summary>
    private IEnumerator HeroOnAttack(Collider2D hero)
    {
        var heroColor = hero.GetComponentInChildren<SpriteRenderer>();
        heroColor.color = new Color(1.0f, 0.4375f, 0.4375f);
        yield return new WaitForSeconds(0.2f);
        heroColor.color = new Color(1f, 1f, 1f);
    }

    private void FlipByPlayer(GameObject player)
    {
        // When the hero is to the left, the sprite, body collider and attack probe all mirror to
        // negative x.
        if (transform.position.x > player.transform.position.x)
        {
            sprite.flipX = true;
            cc.offset = new Vector2(-0.16f, 0f);
            attackPosCollider.offset = new Vector2(-0.9f, -0.13f);
            attackPosCollider.radius = 0.3f;
        }
        else
        {
            sprite.flipX = false;
            cc.offset = new Vector2(0.16f, 0f);
            attackPosCollider.offset = new Vector2(0.9f, -0.13f);
            attackPosCollider.radius = 0.3f;
        }
    }

    private void FlipByStartingPoint()
    {
        if (transform.position.x > startingPointX)
        {
            sprite.flipX = true;
            cc.offset = new Vector2(-0.16f, 0f);
            attackPosCollider.offset = new Vector2(-0.9f, -0.13f);
            attackPosCollider.radius = 0.3f;
        }
        else
        {
            sprite.flipX = false;
            cc.offset = new Vector2(0.16f, 0f);
            attackPosCollider.offset = new Vector2(0.9f, -0.13f);
            attackPosCollider.radius = 0.3f;
        }
    }

    public override void GetDamage(int damage)
    {
        // Start sets lives to 1, so any hit of 1 or more kills. isDying then stops Update and the
        // trigger handlers, and disabling cc stops further collisions.
        lives -= damage;

        if (lives <= 0)
        {
            isDying = true;
            anim.SetInteger("state", 2);
            cc.enabled = false;
            PlayerManager.numberOfCoins++;
            Destroy(gameObject, 0.5f);
        }
    }
}
