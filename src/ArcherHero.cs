/*
 * Drives the archer hero and its pooled arrows. Each frame, ArcherHero reads keyboard input to
 * run, jump, shoot and use potions, while FixedUpdate checks for tilemap ground and reshapes the
 * box collider. Speed, jump force, damage, lives and potion counts live in PlayerManager's static
 * fields, which the samurai's script also uses. The two heroes swap by activating and hiding each
 * other's GameObject through PlayerManager's switch flags, and the hidden samurai is kept at the
 * archer's position. A shot moves an inactive pooled arrow to the fire point and calls
 * ProjectileHero.SetDirection, which activates it.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public class ArcherHero : MonoBehaviour
{

    public static ArcherHero Instance{get; set;}
    [SerializeField] private AudioSource jumpSound, hittedSound, attackSound;
    [Space(10)]
    [SerializeField] private Transform firePoint;
    /// <summary>
    /// Arrow pool that FindArrow picks from, so arrow objects are reused instead of created per
    /// shot.
    /// </summary>
    [SerializeField] private GameObject[] arrows;
    [SerializeField] private GameObject archerHolder;
    /// <summary>
    /// Local copy of PlayerManager.lives; it drops together with lives on each hit and is clamped
    /// down to lives every frame.
    /// </summary>
    [SerializeField] private int health;
    private bool isGrounded, isDied;
    [Space(10)]
    public bool isAttacking;
    /// <summary>
    /// Cleared by Attack and set again by AttackCooldown 0.6 seconds later; while it is false, F
    /// presses are ignored.
    /// </summary>
    public bool isRecharged = true;

    public LayerMask enemy;    
    private Rigidbody2D rb;
    private BoxCollider2D bc;
    private Animator anim;
    private SpriteRenderer sprite;
    private SpriteRenderer samuraiSprite;
    public enum ArcherStates{
        idle,
        run,
        jump,
        attack,
        death
    }
    private GameObject samurai;
    /// <summary>
    /// FindGameObjectWithTag only finds active objects, so the samuraiSprite lookup below depends
    /// on the samurai being active when the archer wakes.
    /// </summary>
    private void Awake() {
        samurai = GameObject.FindGameObjectWithTag("Samurai");
        health = PlayerManager.lives;
        Instance = this;
        rb = GetComponent<Rigidbody2D>();
        bc = GetComponent<BoxCollider2D>();
        anim = GetComponent<Animator>();
        sprite = GetComponentInChildren<SpriteRenderer>();
        samuraiSprite = samurai.GetComponentInChildren<SpriteRenderer>();
        isRecharged = true;

    }

    /// <summary>
    /// Enum order gives the animator's integer "state" parameter: idle 0, run 1, jump 2, attack 3,
    /// death 4.
    /// </summary>
    private ArcherStates State
    {
        get { return (ArcherStates)anim.GetInteger("state"); }
        set { anim.SetInteger("state", (int)value); }
    }

    private void Update() {
        if(!isDied){
            // Samurai-to-archer swap: refreshes the samurai reference, takes over the shared
            // lives, hides the samurai and clears the flag so this runs once.
            if(PlayerManager.isSwitchingSamuraiToArcher){
            
            samurai = PlayerManager.GetSamurai();
            health = PlayerManager.lives;
            if(samurai!=null){
                samurai.SetActive(false);
            }
             PlayerManager.isSwitchingSamuraiToArcher = false;
             PlayerManager.activeCharacter = "archer";
            }

            // Activates the samurai so that its own Update, which only runs on active objects, can
            // finish the swap back and hide this archer.
            if(PlayerManager.isSwitchingArcherToSamurai){
            PlayerManager.GetSamurai().SetActive(true);
                
            }
            // All gameplay input is skipped while the shop or pause menu is open.
            if(!PlayerManager.isInShop && !PauseMenu.isGamePaused){   
            // Idle is set each grounded frame and then overwritten by Run when moving; in the air,
            // the jump state from CheckGround stays.
            if(!isAttacking && isGrounded){
                State = (ArcherStates.idle);
            }

            if(!isAttacking && Input.GetButton("Horizontal")){
                Run();
                
            }
            if(!isAttacking && isGrounded && Input.GetKeyDown(KeyCode.W)){
                
                    Jump();
                }
            if(Input.GetKeyDown(KeyCode.F)){
                Attack();
                
            }
            // Speed potion doubles the shared speed, for example from 4 to 8; the speedPotion flag
            // blocks another one until PlayerManager.ResetPotions restores 4.
            if(Input.GetKeyDown(KeyCode.Q) && PlayerManager.speedPotionCount > 0 && !PlayerManager.speedPotion){
                PlayerManager.speed *= 2;
                PlayerManager.speedPotionCount--;
                PlayerManager.speedPotion = true;
            }
            // Jump potion adds 5 to the shared jump force, for example 10 to 15, and its flag
            // locks it in the same way.
            if(Input.GetKeyDown(KeyCode.E) && PlayerManager.jumpPotionCount > 0 && !PlayerManager.jumpPotion){
                PlayerManager.jumpForce += 5;
                PlayerManager.jumpPotionCount--;
                
                PlayerManager.jumpPotion = true;
            }   
            // Attack potions have no lock flag, so each press adds one damage and the bonuses
            // stack.
            if(Input.GetKeyDown(KeyCode.R) && PlayerManager.attackPotionCount > 0){
                PlayerManager.damage++;
                PlayerManager.attackPotionCount--;
            }
            if(Input.GetKeyDown(KeyCode.T) && PlayerManager.hpPotionCount > 0 && PlayerManager.lives < 5){
                PlayerManager.lives++;
                health++;
                PlayerManager.hpPotionCount--;
            }  
            // Pulls local health down to the shared lives count whenever it is higher.
            if(health > PlayerManager.lives){
                health = PlayerManager.lives;
            } 
            // Drags the samurai to the archer's position every frame so that a swap happens in
            // place.
            PlayerManager.GetSamurai().transform.position = new Vector2(transform.position.x, transform.position.y);
            if(Input.GetKeyDown(KeyCode.G)){
                samurai.SetActive(true);
            }
    }
}
    }
    private void FixedUpdate() {
       
        CheckGround();
        UpdateCollider();
    }
    private void Run(){
        if(isGrounded){
            State = ArcherStates.run;
        }
        // MoveTowards moves at most speed × deltaTime per frame; at speed 4 and a 0.02 s frame,
        // that is 0.08 units.
        Vector3 dir = transform.right * Input.GetAxis("Horizontal");
        transform.position = Vector3.MoveTowards(transform.position, transform.position + dir, PlayerManager.speed * Time.deltaTime);
        // Facing follows the sign of the input and is copied to the samurai sprite, so both heroes
        // face the same way.
        sprite.flipX = dir.x < 0;
        samuraiSprite.flipX = sprite.flipX;
        
    }
    private void Jump(){
        
            rb.AddForce(transform.up * PlayerManager.jumpForce, ForceMode2D.Impulse);
            
            jumpSound.Play();
        
    }
    private void CheckGround(){
        // The archer counts as grounded only when a TilemapCollider2D is within 0.3 units of its
        // pivot; no other collider counts.
        Collider2D[] collider = Physics2D.OverlapCircleAll(transform.position, 0.3f);
        isGrounded = false;
        foreach (var c in collider)
        {
            if(c is TilemapCollider2D){
            isGrounded = true;
        }
        }
        
        if(!isGrounded){
            State = ArcherStates.jump;
        }
    }

    /// <summary>
    /// Each hit removes one from both local health and shared lives; the death state starts only
    /// when health reaches exactly 0.
    /// </summary>
    public void GetDamage(){
        hittedSound.Play();
        health -= 1;
        PlayerManager.lives -= 1;
        if(health == 0){
            State = ArcherStates.death;
            isDied = true;
             StartCoroutine(DeathWaiting());
        }
    }
    /// <summary>
    /// Sets the shared isDied flag one second after death; DeathMenu watches that flag and freezes
    /// time when it is set.
    /// </summary>
    private System.Collections.IEnumerator DeathWaiting(){
        yield return new WaitForSeconds(1f);
        PlayerManager.isDied = true;
        
    }
    /// <summary>
    /// Both coroutines wait 0.6 s, so the movement lock and the cooldown end together.
    /// </summary>
    private void Attack(){
        if(isRecharged){
            State = ArcherStates.attack;
            isAttacking = true;
            isRecharged = false;
            StartCoroutine(AttackAnimation());
            StartCoroutine(AttackCooldown());
            
        }
        
    }
    /// <summary>
    /// When facing left, the fire point moves 3.1 units left, is used, and then moves back, so its
    /// stored position stays the right-facing one.
    /// </summary>
    private void OnAttack(){
        if(sprite.flipX){
            firePoint.transform.position = new Vector2(firePoint.transform.position.x - 3.1f, firePoint.transform.position.y);
        }
        // Both FindArrow calls return the same index, because moving an arrow does not activate
        // it; only SetDirection activates it.
        arrows[FindArrow()].transform.position = firePoint.position;
        arrows[FindArrow()].GetComponent<ProjectileHero>().SetDirection(Direction());
        if(sprite.flipX){
            firePoint.transform.position = new Vector2(firePoint.transform.position.x + 3.1f, firePoint.transform.position.y);
        }
    }
    private int Direction(){
        if(sprite.flipX){
            return -1;
        }else{
            return 1;
        }   
    }
    /// <summary>
    /// Returns the first inactive arrow; if every arrow is active, it returns index 0 and that
    /// arrow is re-fired from the fire point.
    /// </summary>
    private int FindArrow(){
        for(int i = 0; i < arrows.Length; i++){
            if(!arrows[i].activeInHierarchy){
                return i;
            }
        }
        return 0;
    }
    private void OnAttackSound(){
        attackSound.Play();
    }
    private System.Collections.IEnumerator AttackAnimation(){
         yield return new WaitForSeconds(0.6f);
            isAttacking = false;
    }
    private System.Collections.IEnumerator AttackCooldown(){
        yield return new WaitForSeconds(0.6f);
        isRecharged = true;
    }
    /// <summary>
    /// Only the offset depends on facing; the size is the same in both directions.
    /// </summary>
    private void UpdateCollider(){
        if(!sprite.flipX){
            bc.offset = new Vector2(0.05f, 1.02f);
            bc.size = new Vector2(1.46f, 1.9f);

        }else if(sprite.flipX){
            bc.offset = new Vector2(1.03f, 1.02f);
            bc.size = new Vector2(1.46f, 1.9f);
        }

    }
}
/// <summary>
/// Pooled arrow that moves along local x until it collides or a second passes, then explodes and
/// damages enemies around it.
/// </summary>
public class ProjectileHero : MonoBehaviour
{
    
    [SerializeField] private float speed;
    
    /// <summary>
    /// The value passed to SetDirection, -1 or 1 from the archer; its sign sets both the travel
    /// step and the side of the damage circle.
    /// </summary>
    private float direction;
    private bool hit;
    private SpriteRenderer[] srS;
    private Animator anim;
    private float lifetime;
    public LayerMask enemy;
    private BoxCollider2D bc;

    private void Awake() {
        anim = GetComponent<Animator>();
        bc = GetComponent<BoxCollider2D>();
        srS = GetComponentsInChildren<SpriteRenderer>();
    }
    private void Update() {
        if(hit){
            return;
        }   
        // Step is speed × deltaTime × direction; for example, speed 20 with a 0.02 s frame moving
        // left gives -0.4 units.
        float x = speed * Time.deltaTime * direction;
        transform.Translate(x, 0, 0);
        
        lifetime += Time.deltaTime;
        if(lifetime > 1){
            gameObject.SetActive(false);
        }
    }
    private void OnCollisionEnter2D(Collision2D collision) {
        // Only contact with an object on layer 3 stops the arrow; disabling the collider stops
        // further collision callbacks while the explosion plays.
        if(collision.gameObject.layer == 3){
            hit = true;
            bc.enabled = false;
            switchSprites();
            anim.SetTrigger("explode");
        }
        
    }
    
    /// <summary>
    /// Animation-event callback from the explode clip. Damage is an area hit centred 0.4 ahead of
    /// the arrow with radius 1.2, applied to non-trigger colliders on the enemy mask.
    /// </summary>
    private void OnAttack(){
        
        Collider2D[] enemiesInRange = Physics2D.OverlapCircleAll(new Vector2(transform.position.x + 0.4f * direction, transform.position.y), 1.2f, enemy);
        for (int i = 0; i < enemiesInRange.Length; i++)
        {
            if(!enemiesInRange[i].isTrigger){
                StartCoroutine(EnemyOnAttack(enemiesInRange[i]));
                enemiesInRange[i].GetComponent<Entity>().GetDamage(PlayerManager.damage);
            }
        }
    }
    /// <summary>
    /// Tints the enemy's first child sprite to (1, 0.4375, 0.4375) for 0.2 s, then sets it to plain
    /// white instead of its earlier colour.
    /// </summary>
    private System.Collections.IEnumerator EnemyOnAttack(Collider2D enemy){
       
        var enemyColor = enemy.GetComponentInChildren<SpriteRenderer>();
        enemyColor.color = new Color(1,0.4375f,0.4375f);
        yield return new WaitForSeconds(0.2f);
        enemyColor.color = new Color(1,1,1);
        
    }
    /// <summary>
    /// Resets a pooled arrow: clears lifetime and hit, enables the collider, and flips scale x to
    /// the sign of the direction, so 1.5 with direction -1 becomes -1.5.
    /// </summary>
    public void SetDirection(float _direction){
        lifetime = 0;
        direction = _direction;
        gameObject.SetActive(true);
        hit = false;
        bc.enabled = true;

        float localScaleX = transform.localScale.x;
        if(Mathf.Sign(localScaleX) != _direction){
            localScaleX = -localScaleX;
        }
        transform.localScale = new Vector3(localScaleX, 
        transform.localScale.y, transform.localScale.z);
    }
    private void Deactivate(){
            gameObject.SetActive(false);
            switchSprites();
    }
    /// <summary>
    /// Switches between the first SpriteRenderer found and all the others; calling it twice
    /// restores the original visibility.
    /// </summary>
    private void switchSprites(){
        if(srS[0].enabled){
            srS[0].enabled = false;
            for (int i = 1; i < srS.Length; i++)
            {
                srS[i].enabled = true;
            }
        }else{
            srS[0].enabled = true;
            for (int i = 1; i < srS.Length; i++)
            {
                srS[i].enabled = false;
            }
        
    }
}
}
