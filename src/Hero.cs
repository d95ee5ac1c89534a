/*
 * Controls the samurai hero. Update reads keyboard input for running, jumping, melee attacks and
 * potions, and FixedUpdate moves the attack circle, checks tilemap ground and reshapes the body
 * collider. It shares speed, jump force, damage, lives and potion counts with the archer through
 * PlayerManager's static fields. Awake refreshes PlayerManager's hero references and raises the
 * swap flag for the active hero, so the first Update that sees the flag performs the swap.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public class Hero : MonoBehaviour
{

    public static Hero Instance{get; set;}
    [SerializeField] private AudioSource jumpSound, hittedSound, missAttackSound, attackSound;
    [SerializeField] private int health;
    private bool isGrounded, isDied;
    [Space(10)]
    public bool isAttacking;
    public bool isRecharged = true;
    [Space(10)]
    public Transform attackPos;
    public float attackRange;
    public LayerMask enemy;
    /// <summary>
    /// Only this collider's bounds center is read, as the centre of the melee hit circle.
    /// </summary>
    private CircleCollider2D attackPosCollider;
    private Rigidbody2D rb;
    private BoxCollider2D bc;
    private Animator anim;
    private SpriteRenderer sprite;
    private SpriteRenderer archerSprite;
    private GameObject archerObject;
    public enum SamuraiStates{
        idle,
        run,
        jump,
        attack1,
        attack2,
        death
    }   

    /// <summary>
    /// Refreshes PlayerManager's hero references and raises the swap flag for the current
    /// activeCharacter; a hero Update then performs the swap and clears the flag.
    /// </summary>
    private void Awake() {
        archerObject = GameObject.FindGameObjectWithTag("Archer");
        PlayerManager.UpdateCharacters();
        PlayerManager.ChangeCharacter();
        health = PlayerManager.lives;
        Instance = this;
        rb = GetComponent<Rigidbody2D>();
        bc = GetComponent<BoxCollider2D>();
        anim = GetComponent<Animator>();
        sprite = GetComponentInChildren<SpriteRenderer>();
        archerSprite = archerObject.GetComponentInChildren<SpriteRenderer>();
        attackPosCollider = attackPos.GetComponent<CircleCollider2D>();
        isRecharged = true;
        

    }

    /// <summary>
    /// Enum order gives the animator's integer "state": idle 0, run 1, jump 2, attack1 3, attack2
    /// 4, death 5.
    /// </summary>
    private SamuraiStates State
    {
        get { return (SamuraiStates)anim.GetInteger("state"); }
        set { anim.SetInteger("state", (int)value); }
    }

    private void Update() {
        if(!isDied){
            // Archer-to-samurai swap: takes over the shared lives, resets to idle, hides the
            // archer and clears the flag so this runs once.
            if(PlayerManager.isSwitchingArcherToSamurai){
            
            archerObject = PlayerManager.GetArcherHero();
            health = PlayerManager.lives;
            State = (SamuraiStates.idle);
            archerObject.SetActive(false);
            PlayerManager.isSwitchingArcherToSamurai = false;
            PlayerManager.activeCharacter = "samurai";

            }

            // Activates the archer so its Update can perform the swap in the other direction.
            if(PlayerManager.isSwitchingSamuraiToArcher){
            PlayerManager.GetArcherHero().SetActive(true);
            }
            if(!PlayerManager.isInShop && !PauseMenu.isGamePaused){   
            if(!isAttacking && isGrounded){
            State = (SamuraiStates.idle);
        }
        if(!isAttacking && Input.GetButton("Horizontal")){
                Run();
            }
        if(!isAttacking && isGrounded&& Input.GetKeyDown(KeyCode.W)){
                Jump();
            }
        if(Input.GetKeyDown(KeyCode.F)){
                Attack();
            }
        if(Input.GetKeyDown(KeyCode.Q) && PlayerManager.speedPotionCount > 0 && !PlayerManager.speedPotion){
                PlayerManager.speed *= 2;
                PlayerManager.speedPotionCount--;
                PlayerManager.speedPotion = true;
            }
        if(Input.GetKeyDown(KeyCode.E) && PlayerManager.jumpPotionCount > 0 && !PlayerManager.jumpPotion){
                PlayerManager.jumpForce += 5;
                PlayerManager.jumpPotionCount--;
                PlayerManager.jumpPotion = true;
            }   
        if(Input.GetKeyDown(KeyCode.R) && PlayerManager.attackPotionCount > 0){
                PlayerManager.damage++;
                PlayerManager.attackPotionCount--;
            }
        if(Input.GetKeyDown(KeyCode.T) && PlayerManager.hpPotionCount > 0 && PlayerManager.lives < 5){
                PlayerManager.lives++;
                health++;
                PlayerManager.hpPotionCount--;
            }    
            // Keeps the hidden archer at the samurai's position so that a swap happens in place.
            PlayerManager.GetArcherHero().transform.position = new Vector2(transform.position.x, transform.position.y);
        }
        }
    }
    private void FixedUpdate() {
        // In the shop, the attack offset and isGrounded stay as they were, and UpdateCollider uses
        // the wide shop box.
        if(!PlayerManager.isInShop){
            UpdateAttackPosition();
            CheckGround();
        }
        UpdateCollider();
    }
    /// <summary>
    /// Moves at most speed × deltaTime per frame and copies the facing to the archer sprite.
    /// </summary>
    private void Run(){
        if(isGrounded){
            State = SamuraiStates.run;
        }
        Vector3 dir = transform.right * Input.GetAxis("Horizontal");
        transform.position = Vector3.MoveTowards(transform.position, transform.position + dir, PlayerManager.speed * Time.deltaTime);
        sprite.flipX = dir.x < 0;
        archerSprite.flipX = sprite.flipX;
        
    }
    private void Jump(){
        
            rb.AddForce(transform.up * PlayerManager.jumpForce, ForceMode2D.Impulse);
            
            jumpSound.Play();
        
    }
    /// <summary>
    /// Grounded only with a TilemapCollider2D within 0.3 units of the pivot; otherwise the jump
    /// state is set.
    /// </summary>
    private void CheckGround(){
        Collider2D[] collider = Physics2D.OverlapCircleAll(transform.position, 0.3f);
        isGrounded = false;
        foreach (var c in collider)
        {
            if(c is TilemapCollider2D){
            isGrounded = true;
        }
        }
        
        if(!isGrounded){
            State = SamuraiStates.jump;
        }
    }

    /// <summary>
    /// Each hit removes one from both local health and shared lives; death starts only when health
    /// reaches exactly 0.
    /// </summary>
    public void GetDamage(){
        hittedSound.Play();
        health -= 1;
        PlayerManager.lives -= 1;
        if(health == 0){
            State = SamuraiStates.death;
            isDied = true;
        StartCoroutine(DeathWaiting());
    }
}
    /// <summary>
    /// Waits one second after the death state before setting the shared isDied flag that DeathMenu
    /// watches.
    /// </summary>
    private System.Collections.IEnumerator DeathWaiting(){
        yield return new WaitForSeconds(1f);
        PlayerManager.isDied = true;
        print(PlayerManager.isDied);
    }
    private void Attack(){
        // Unlike the archer, the samurai can only attack while grounded. The movement lock ends
        // after 0.6 s but the cooldown only after 1 s, so for 0.4 s the samurai can move while F
        // still does nothing.
        if(isRecharged && isGrounded){
            State = SamuraiStates.attack1;
            isAttacking = true;
            isRecharged = false;
            StartCoroutine(AttackAnimation());
            StartCoroutine(AttackCooldown());
            
        }
        
    }
    private void OnAttack(){
        // Circle around the attack collider's centre with radius attackRange, filtered by the
        // enemy mask; trigger colliders are skipped, so only solid colliders take
        // PlayerManager.damage.
        Collider2D[] enemiesInRange = Physics2D.OverlapCircleAll(attackPosCollider.bounds.center, attackRange, enemy);
        for (int i = 0; i < enemiesInRange.Length; i++)
        {
            if(!enemiesInRange[i].isTrigger){
                StartCoroutine(EnemyOnAttack(enemiesInRange[i]));
                enemiesInRange[i].GetComponent<Entity>().GetDamage(PlayerManager.damage);
            }
        }
    }
    private void OnAttackSound(){
        // The miss sound plays only when the circle holds no enemy-layer collider at all; unlike
        // in OnAttack, trigger colliders count here.
        if(Physics2D.OverlapCircleAll(attackPosCollider.bounds.center, attackRange, enemy).Length == 0){
            missAttackSound.Play();
        }else{
            attackSound.Play();
        }
        
    }
    private System.Collections.IEnumerator AttackAnimation(){
         yield return new WaitForSeconds(0.6f);
            isAttacking = false;
    }
    private System.Collections.IEnumerator AttackCooldown(){
        yield return new WaitForSeconds(1f);
        isRecharged = true;
    }
    private System.Collections.IEnumerator EnemyOnAttack(Collider2D enemy){
       
        var enemyColor = enemy.GetComponentInChildren<SpriteRenderer>();
        enemyColor.color = new Color(1,0.4375f,0.4375f);
        yield return new WaitForSeconds(0.2f);
        enemyColor.color = new Color(1,1,1);
        
    }
    /// <summary>
    /// Box by state: 3 wide in the shop, 0.86 standing still, about 1.75 running, 1.45 attacking on
    /// the ground and about 1.4 in the air; the height is 2.19 in every case.
    /// </summary>
    private void UpdateCollider(){
        if(PlayerManager.isInShop){
            bc.offset = new Vector2(0.12f, 1.09f);
            bc.size = new Vector2(3f, 2.19f);
        }else{
        if(isGrounded){
            if(!isAttacking){
                if(!Input.GetButton("Horizontal")){
                if(!sprite.flipX){
                bc.offset = new Vector2(0.12f, 1.09f);
                bc.size = new Vector2(0.86f, 2.19f);
        
                }else if(sprite.flipX){
                    bc.offset = new Vector2(-0.4f, 1.09f);
                    bc.size = new Vector2(0.86f, 2.19f);
                }
            }else{
                    if(!sprite.flipX){
                    bc.offset = new Vector2(-0.096f, 1.09f);
                    bc.size = new Vector2(1.76f, 2.19f);
                }else if(sprite.flipX){
                    bc.offset = new Vector2(-0.18f, 1.09f);
                    bc.size = new Vector2(1.75f, 2.19f);
                }
                }
            }
            else{
                bc.offset = new Vector2(-0.13f, 1.09f);
                bc.size = new Vector2(1.45f, 2.19f);
            }
            }else{
                if(!sprite.flipX){
                bc.offset = new Vector2(-0.11f, 1.09f);
                bc.size = new Vector2(1.42f, 2.19f);
                }else if(sprite.flipX){
                    bc.offset = new Vector2(-0.18f, 1.09f);
                    bc.size = new Vector2(1.41f, 2.19f);
                }
            }
        }
    }
    /// <summary>
    /// The offsets are not mirror images: 1.46 to the right when facing right and 2.03 to the left
    /// when flipped.
    /// </summary>
    private void UpdateAttackPosition(){
        if(!sprite.flipX){
            attackPosCollider.offset = new Vector2(1.46f, 0f);
        }else{
            attackPosCollider.offset = new Vector2(-2.03f, 0);

        }
    }
}
