/*
 * A heavy ground demon on WalkingDemon with ten lives. It chases horizontally until within 4 units
 * of the hero, and otherwise walks back to its spawn x and idles. Unlike the ghost, it sets its
 * body collider from facing alone, not from animation state, and moves the attack probe between
 * offsets 0 and 5.
 */
using UnityEngine;

public class GolemDemon : WalkingDemon
{
    private void Awake()
    {
        sprite = GetComponentInChildren<SpriteRenderer>();
        startingPointX = transform.position.x;
        attackPosCollider = attackPos.GetComponent<PolygonCollider2D>();
        anim = GetComponent<Animator>();
        bc = GetComponent<BoxCollider2D>();
    }

    private void Start()
    {
        // Ten one-point hits are needed before GetDamage triggers death.
        lives = 10;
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
            // isAttacking is set by TriggerStay just above, so an attack started this frame
            // freezes movement until AttackAnimation clears it.
            if (!isAttacking)
            {
                if (chase)
                {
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
        // Horizontal gap only. With the hero at x=20 and the golem at x=15, 5-4=1>0, so it steps
        // closer; at a gap of 4 or less it plays idle.
        if (Vector2.Distance(new Vector2(player.gameObject.transform.position.x, 0f),
            new Vector2(transform.position.x, 0f)) - 4f > 0f)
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
        Collider2D hero = Physics2D.OverlapCircle(attackPosCollider.bounds.center, 2f, this.hero);

        if (hero != null)
        {
            // The flash starts before the damage call, so the hero is tinted even if its damage
            // handling removes it.
            StartCoroutine(HeroOnAttack(hero));

            if (samurai != null)
                hero.GetComponent<Hero>().GetDamage();

            if (archer != null)
                hero.GetComponent<ArcherHero>().GetDamage();
        }
    }

    private void FlipByPlayer(GameObject player)
    {
         // When the golem is right of the hero the sprite is unflipped and the probe sits at
         // offset 0; otherwise it is flipped and the probe moves 5 units along x.
         if (transform.position.x > player.transform.position.x)
        {
            sprite.flipX = false;
            bc.offset = new Vector2(0.08f, -1.35f);
            bc.size = new Vector2(3f, 3.123f);
            attackPosCollider.offset = new Vector2(0f, 0f);
        }
        else
        {
            sprite.flipX = true;
            bc.offset = new Vector2(-0.07f, -1.35f);
            bc.size = new Vector2(2.97f, 3.123f);
            attackPosCollider.offset = new Vector2(5f, 0f);
        }
    }

    private void FlipByStartingPoint()
    {
        if (transform.position.x > startingPointX)
        {
            sprite.flipX = false;
            bc.offset = new Vector2(0.08f, -1.35f);
            bc.size = new Vector2(3f, 3f);
            attackPosCollider.offset = new Vector2(0f, 0f);
        }
        else
        {
            sprite.flipX = true;
            bc.offset = new Vector2(-0.07f, -1.35f);
            bc.size = new Vector2(2.97f, 3.123f);
            attackPosCollider.offset = new Vector2(5f, 0.2f);
        }
    }

    public override void GetDamage(int damage)
    {
        lives -= damage;

        if (lives <= 0)
        {
            isDying = true;
            anim.SetInteger("state", 3);
            bc.enabled = false;
            PlayerManager.numberOfCoins++;
            // The longer 2 s delay leaves time for the death state to play after the collider is
            // disabled.
            Destroy(gameObject, 2f);
        }
    }
}
