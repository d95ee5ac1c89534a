/*
 * Pooled arrow. SetDirection activates it, resets its hit state and collider, and faces it left or
 * right. Update then moves it sideways by speed times frame time. Hitting a layer-7 object stops
 * movement, disables the collider, swaps which child sprites are shown and triggers the explode
 * animation. OnAttack damages a hero found in a circle ahead of the arrow, and Deactivate hides
 * the object and swaps the sprites back for reuse.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Projectile : MonoBehaviour
{
    [SerializeField] private float speed;
    private float direction;
    private bool hit;
    /// <summary>
    /// srS[0] and the remaining renderers are shown in turn; switchSprites toggles between the two
    /// sets.
    /// </summary>
    private SpriteRenderer[] srS;
    private Animator anim;
    private GameObject samurai;
    private GameObject archer;
    public LayerMask hero;
    private BoxCollider2D bc;

    private void Awake()
    {
        anim = GetComponent<Animator>();
        bc = GetComponent<BoxCollider2D>();
        srS = GetComponentsInChildren<SpriteRenderer>();
    }

    private void Update()
    {
        if (hit)
        {
            return;
        }
        samurai = GameObject.FindGameObjectWithTag("Samurai");
        archer = GameObject.FindGameObjectWithTag("Archer");

        // direction is -1 or 1, so its sign sets the side of travel; for example, speed 10 at 0.02
        // s per frame moves 0.2 units.
        float moveSpeed = speed * Time.deltaTime * direction;
        transform.Translate(moveSpeed, 0, 0);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.layer == 7)
        {
            hit = true;
            bc.enabled = false;
            switchSprites();
            anim.SetTrigger("explode");
        }
    }
    private void OnAttack()
    {
        // The probe is centred 0.4 units ahead in the direction of travel, with radius 1, and only
        // colliders on the hero layer mask count.
        Collider2D hitHero = Physics2D.OverlapCircle(new Vector2(transform.position.x + 0.4f * direction, transform.position.y), 1f, hero);
        if (hitHero != null)
        {
            StartCoroutine(HeroOnAttack(hitHero));

            // Which component is fetched depends on which tagged hero was found in the last
            // Update.
            if (samurai != null)
            {
                hitHero.GetComponent<Hero>().GetDamage();
            }
            if (archer != null)
            {
                hitHero.GetComponent<ArcherHero>().GetDamage();
            }
        }
    }


    IEnumerator HeroOnAttack(Collider2D hero)
    {
        var heroColor = hero.GetComponentInChildren<SpriteRenderer>();
        // Tints the hit hero reddish for 0.2 seconds, then sets it back to white.
        heroColor.color = new Color(1f, 0.4375f, 0.4375f);
        yield return new WaitForSeconds(0.2f);
        heroColor.color = new Color(1f, 1f, 1f);
    }

    public void SetDirection(float _direction)
    {
        direction = _direction;
        gameObject.SetActive(true);
        hit = false;
        bc.enabled = true;


        float localScaleX = transform.localScale.x;
        // The x scale is flipped only when its sign disagrees with the direction; for example,
        // scale 1 with direction -1 becomes -1, so the sprite faces the way it travels.
        if (Mathf.Sign(localScaleX) != _direction)
        {
            localScaleX = -localScaleX;
        }
        transform.localScale = new Vector3(localScaleX, transform.localScale.y, transform.localScale.z);

    }

    private void Deactivate()
    {
        gameObject.SetActive(false);
        // Swapping back shows srS[0] again for the next launch.
        switchSprites();
    }

    private void switchSprites()
    {
        if (srS[0].enabled)
        {
            srS[0].enabled = false;
            for (int i = 1; i < srS.Length; i++)
            {
                srS[i].enabled = true;
            }
        }
        else
        {
            srS[0].enabled = true;
            for (int i = 1; i < srS.Length; i++)
            {
                srS[i].enabled = false;
            }
        }
    }
}
