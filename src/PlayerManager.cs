/*
 * Keeps the player's progress and stats in static fields that the heroes, camera, menus and level
 * selector read and write across scenes, and draws the HUD from them. The instance caches both
 * hero objects on Awake and updates coin, potion and heart displays every frame. ChangeCharacter
 * requests a swap by raising a flag that a hero script performs and clears; ResetPotions and
 * Default restore starting values.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class PlayerManager : MonoBehaviour
{
    public static string activeCharacter = "samurai"; 
    [Space(10)]
    [SerializeField] private Image[] hearts;
    [SerializeField] private Sprite aliveHeart, deadHeart;
    public static int level = 1;
    public static int lives = 5;
    
    public TextMeshProUGUI coinsCount;
    public TextMeshProUGUI speedPotionCountText;
    public TextMeshProUGUI jumpPotionCountText;
    public TextMeshProUGUI attackPotionCountText;
    public TextMeshProUGUI hpPotionCountText;
    public static float jumpForce = 10f;
    public static float speed = 4f;
    public static int numberOfCoins = 0;
    public static int damage = 1;
    public static bool isInShop = false;
    public static bool isSwitchingArcherToSamurai = false;
    public static bool isSwitchingSamuraiToArcher = false;
    public static int speedPotionCount = 1;
    public static int jumpPotionCount = 0;
    public static int attackPotionCount = 0;
    public static int hpPotionCount = 1;
    public static bool speedPotion = false, jumpPotion = false;
    public static bool isDied = false; 
    /// <summary>
    /// Looked up by tag; FindGameObjectWithTag only returns active objects.
    /// </summary>
    public static GameObject samurai, archerHero;

    private void Awake() {
        samurai = GameObject.FindGameObjectWithTag("Samurai");
        archerHero = GameObject.FindGameObjectWithTag("Archer");
    }
    public static void UpdateCharacters(){
        samurai = GameObject.FindGameObjectWithTag("Samurai");
        archerHero = GameObject.FindGameObjectWithTag("Archer");
    }
    public static GameObject GetSamurai(){
        return samurai;
    }
    public static GameObject GetArcherHero(){
        return archerHero;
    }
    private void Update() {
        coinsCount.text = numberOfCoins.ToString();
        speedPotionCountText.text = speedPotionCount.ToString();
        jumpPotionCountText.text = jumpPotionCount.ToString();
        attackPotionCountText.text = attackPotionCount.ToString();
        hpPotionCountText.text = hpPotionCount.ToString();
        // Heart i shows as alive while i < lives; for example, 3 lives over 5 hearts shows hearts
        // 0 to 2 alive and 3 to 4 dead.
        for(int i = 0; i < hearts.Length; i++){
            if(i < lives){
                hearts[i].sprite = aliveHeart;
                
            }else{
                hearts[i].sprite = deadHeart;
    }
    }
    }
    /// <summary>
    /// Only raises the flag for the active hero; the hero scripts perform the swap and clear the
    /// flag.
    /// </summary>
    public static void ChangeCharacter(){
        if(activeCharacter == "archer"){
            isSwitchingSamuraiToArcher = true;
        }else{
            isSwitchingArcherToSamurai = true;
        }
    }
    /// <summary>
    /// Undoes speed and jump potion effects by restoring 4 and 10 and unlocking both potions again.
    /// </summary>
    public static void ResetPotions(){
        speedPotion = false; jumpPotion = false;
        jumpForce = 10f;
        speed = 4f;
    }
    /// <summary>
    /// Full reset for a new run; it also zeroes the static Timer.timer.
    /// </summary>
    public static void Default(){
        activeCharacter = "samurai";
        level = 1;
        lives = 5;
        jumpForce = 10f;
        speed = 4f;
        numberOfCoins = 0;
        damage = 1;
        isInShop = false;
        isSwitchingArcherToSamurai = false;
        isSwitchingSamuraiToArcher = false;
        speedPotionCount = 1;
        jumpPotionCount = 0;
        attackPotionCount = 0;
        hpPotionCount = 1;
        speedPotion = false; jumpPotion = false;
        isDied = false;
        Timer.timer = 0;
    }
}
