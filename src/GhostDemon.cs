/*
 * A ground ghost built on WalkingDemon that moves only along x. It follows a hero until within 2
 * units, and otherwise walks back to its spawn x and idles there. Animator states used are 0 idle,
 * 1 walk, 2 attack (set in the base TriggerStay) and 3 death. The box collider's offset depends on
 * both the animation state and the facing, and the attack probe is mirrored by facing.
 */
using UnityEngine;

public class GhostDemon : WalkingDemon
{
    private void Awake()
    {
        sprite = GetComponentInChildren<SpriteRenderer>();
        // Only x is kept, since every move here preserves the ghost's current y.
        startingPointX = transform.position.x;
        attackPosCollider = attackPos.GetComponent<PolygonCollider2D>();
        anim = GetComponent<Animator>();
        bc = GetComponent<BoxCollider2D>();
    }

    private void Start()
    {
        lives = 1;
    }

    private void Update()
    {
        samurai = GameObject.FindGameObjectWithTag("Samurai");
        archer = GameObject.FindGameObjectWithTag("Archer");

        if (!isDying)
        {
            if (isOnTrigger)
            {
                TriggerStay();
            }
            if (!isAttacking)
            {
                if (chase)
                {
                    // Walk state is set before Chase, which may reset it to idle once the ghost is
                    // close enough.
                    anim.SetInteger("state", 1);

                    if (samurai != null)
                    {
                        Chase(samurai);
                        FlipByPlayer(samurai);
                    }

                    if (archer != null)
                    {
                        Chase(archer);
                        FlipByPlayer(archer);
                    }
                }
                else
                {
                    // Once exactly back at spawn, the ghost idles and returns early, skipping
                    // ReturnStartPosition and the flip.
                    if (CheckPositionIdle())
                    {
                        anim.SetInteger("state", 0);

                        return;
                    }

                    ReturnStartPosition();
                    FlipByStartingPoint();
                }
            }
        }
    }

    private void Chase(GameObject player)
    {
        // The y values are zeroed, so this compares horizontal distance only. With the hero at
        // x=10 and the ghost at x=7.5, 2.5-2=0.5>0, so it moves; at x=8.5 it stops and idles.
        if (Vector2.Distance(new Vector2(player.gameObject.transform.position.x, 0f),
            new Vector2(transform.position.x, 0f)) - 2f > 0f)
        {
            transform.position = Vector2.MoveTowards(transform.position,
            new Vector2(player.transform.position.x, transform.position.y), speed * Time.deltaTime);
        }
        else
        {
            anim.SetInteger("state", 0);
        }
    }    

    private void OnAttack()
    {
        // Probe radius is fixed at 2 here; WalkingDemon has no attackRange field.
        Collider2D hero = Physics2D.OverlapCircle(attackPosCollider.bounds.center, 2f, this.hero);

        if (hero != null)
        {
            StartCoroutine(HeroOnAttack(hero));

            if (samurai != null)
                hero.GetComponent<Hero>().GetDamage();
        
            if (archer != null)
                hero.GetComponent<ArcherHero>().GetDamage();
        }
    }   
    
    private void FlipByPlayer(GameObject player)
    {
        // The idle pose uses a centred body collider; only in walk state is the box shifted one
        // unit to the side.
        if (anim.GetInteger("state") == 0)
        {
            bc.offset = new Vector2(0f, -0.6f);
            bc.size = new Vector2(1.55f, 1.89f);
        }

        if (transform.position.x > player.transform.position.x)
        {
            sprite.flipX = false;

            if (anim.GetInteger("state") == 1)
            {
                bc.offset = new Vector2(1f, -0.6f);
                bc.size = new Vector2(1.55f, 1.89f);
            }
            
                // The probe offsets are not symmetric: -0.5 when facing left and 1.65 when facing
                // right.
                attackPosCollider.offset = new Vector2(-0.5f, 0f);
        }
        else
        {
            sprite.flipX = true;

            if (anim.GetInteger("state") == 1)
            {
                bc.offset = new Vector2(-1f, -0.6f);
                bc.size = new Vector2(1.55f, 1.89f);
            }

            attackPosCollider.offset = new Vector2(1.65f, 0f);
            
        }
    }

    private void FlipByStartingPoint()
    {
        if (anim.GetInteger("state") == 0)
        {
            bc.offset = new Vector2(0f, -0.6f);
            bc.size = new Vector2(1.55f, 1.89f);
        }

        if (transform.position.x > startingPointX)
        {
            sprite.flipX = false;

            if (anim.GetInteger("state") == 1)
            {
                bc.offset = new Vector2(1f, -0.6f);
                bc.size = new Vector2(1.55f, 1.89f);
            }

            attackPosCollider.offset = new Vector2(-0.5f, 0f);
        }
        else
        {
            sprite.flipX = true;

            if (anim.GetInteger("state") == 1)
            {
                bc.offset = new Vector2(-1f, -0.6f);
                bc.size = new Vector2(1.55f, 1.89f);
            }

            attackPosCollider.offset = new Vector2(1.65f, 0f);

        }
    }

    public override void GetDamage(int damage)
    {
        lives -= damage;

        if (lives <= 0)
        {
            isDying = true;
            // State 3 is the death animation, and the object is removed 1 s later.
            anim.SetInteger("state", 3);
            bc.enabled = false;
            PlayerManager.numberOfCoins++;
            Destroy(gameObject, 1f);
        }
    }
}
