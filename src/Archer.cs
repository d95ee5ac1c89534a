/*
 * Drives a ranged enemy. Each frame it looks up the objects tagged Samurai and Archer, turns its
 * sprite and fire point toward whichever is present, and starts an attack when one comes within 9
 * units. The attack coroutine waits 3 seconds, then places a pooled arrow at the fire point and
 * sets the arrow's direction from the sprite's flip state. isAttacking blocks new attacks and the
 * idle animation while an attack is pending, and isDying stops all per-frame work once damage
 * brings lives to zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Archer : Entity
{
    [SerializeField] private Transform firePoint;
    [SerializeField] private GameObject[] arrows;
    [SerializeField] private GameObject archerHolder;
    private bool isAttacking;
    private bool isDying;
    /// <summary>
    /// Holds the fire point's world x as recorded in Start, so flipping back and forth sets the
    /// point from this fixed value instead of moving it step by step.
    /// </summary>
    private float firePointXStarted;
    private GameObject samurai;
    private GameObject archer;
    private SpriteRenderer sprite;
    private Animator anim;
    private BoxCollider2D bc;

    private void Awake()
    {
        sprite = GetComponentInChildren<SpriteRenderer>();
        anim = GetComponent<Animator>();
        bc = GetComponent<BoxCollider2D>();
    }

    private void Update()
    {
        if (!isDying)
        {
            samurai = GameObject.FindGameObjectWithTag("Samurai");
            archer = GameObject.FindGameObjectWithTag("Archer");

            if (!isAttacking)
            {
                
                anim.SetInteger("state", 0);
            }

            if (samurai != null)
            {
                FlipByPlayer(samurai);
                FindPlayer(samurai);
            }
            if (archer != null)
            {
                FlipByPlayer(archer);
                FindPlayer(archer);
            }
        }
    }

    private void FlipByPlayer(GameObject player)
    {
        if (transform.position.x > player.transform.position.x)
        {
            sprite.flipX = true;
            // When the target is on the left, the fire point goes 2 units left of its starting x;
            // for example, a starting x of 10 gives 8.
            firePoint.transform.position = new Vector2(firePointXStarted - 2, firePoint.transform.position.y);

        }
        else
        {
            sprite.flipX = false;
            firePoint.transform.position = new Vector2(firePointXStarted, firePoint.transform.position.y);
        }
    }

    private void Start()
    {
        lives = 1;
        firePointXStarted = firePoint.transform.position.x;
    }

    private void FindPlayer(GameObject player)
    {

        // Both tagged targets are checked in turn, and the first one within range sets
        // isAttacking, so the second check in the same frame does nothing.
        if (!isAttacking && Vector2.Distance(player.gameObject.transform.position, transform.position) <= 9)
        {
            anim.SetInteger("state", 1);
            isAttacking = true;
            StartCoroutine(AttackAnimation());
        }
    }

    protected IEnumerator AttackAnimation()
    {
        yield return new WaitForSeconds(3f);
        Attack();
        isAttacking = false;
    }

    private void Attack()
    {
        // FindArrow returns the first inactive arrow, or index 0 when every arrow is active, so
        // that arrow is reused.
        arrows[FindArrow()].transform.position = firePoint.position;
        arrows[FindArrow()].GetComponent<Projectile>().SetDirection(Direction());
    }

    private int Direction()
    {
        // A flipped sprite means the target was on the left, which gives a direction of -1.
        if (sprite.flipX)
        {
            return -1;
        }
        else
        {
            return 1;
        }
    }

    private int FindArrow()
    {
        for (int i = 0; i < arrows.Length; i++)
        {
            if (arrows[i].activeInHierarchy == false)
            {
                return i;
            }
        }

        return 0;
    }

    public override void GetDamage(int damage)
    {
        lives -= damage;
        if (lives <= 0)
        {
            isDying = true;
            anim.SetInteger("state", 2);
            bc.enabled = false;
            // Stopping the coroutines keeps a pending attack from firing an arrow during the
            // 2-second death delay.
            StopAllCoroutines();
            PlayerManager.numberOfCoins++;
            Destroy(gameObject, 2);
            Destroy(archerHolder, 2);
        }
    }

    public override void Die()
    {
        Destroy(gameObject, 0.5f);
        Destroy(archerHolder, 0.5f);
    }
}
