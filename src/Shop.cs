/*
 * In-level shop. Each frame it shows the purchase option for the hero that is not active, and
 * while a layer-7 object is in its trigger, the B key opens or closes the shop canvas. Opening
 * sets PlayerManager.isInShop and freezes time with timeScale 0, and closing undoes both. The buy
 * methods spend coins from PlayerManager, then either add a potion or set a character-switch flag,
 * and write the outcome to purchaseInfo.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Shop : MonoBehaviour
{
    [SerializeField] private AudioSource purchaseSound;
    private bool isOnTrigger;
    public RectTransform shopHint;
    public Canvas shopCanvas;
    public RectTransform shopHintInside;
    public TextMeshProUGUI purchaseInfo;
    public RectTransform archerTransform;
    public RectTransform samuraiTransform;
    private GameObject samurai;
    private GameObject archer;
    void Awake()
    {
    }

    void Update()
    {
        samurai = GameObject.FindGameObjectWithTag("Samurai");
        archer = GameObject.FindGameObjectWithTag("Archer");
        if (samurai != null)
        {
            // With the samurai present, only the archer offer is shown; the next block does the
            // reverse.
            archerTransform.gameObject.SetActive(true);
            samuraiTransform.gameObject.SetActive(false);
        }
        if (archer != null)
        {
            samuraiTransform.gameObject.SetActive(true);
            archerTransform.gameObject.SetActive(false);
        }
        if (isOnTrigger)
        {
            // The hint is shown only while the shop is closed.
            shopHint.gameObject.SetActive(!PlayerManager.isInShop);
            // Update and GetKeyDown still run at timeScale 0, so B can close the shop while time
            // is frozen.
            if (Input.GetKeyDown(KeyCode.B))
            {
                if (PlayerManager.isInShop)
                {
                    shopHintInside.gameObject.SetActive(false);
                    shopHint.gameObject.SetActive(true);
                    shopCanvas.gameObject.SetActive(false);
                    PlayerManager.isInShop = false;
                    Time.timeScale = 1;
                }
                else if (!PlayerManager.isInShop)
                {
                    shopHintInside.gameObject.SetActive(true);
                    shopHint.gameObject.SetActive(false);
                    shopCanvas.gameObject.SetActive(true);
                    PlayerManager.isInShop = true;
                    Time.timeScale = 0;
                }
            }
        }
        else
        {
            shopHint.gameObject.SetActive(false);
        }
    }
    public void buySpeedPoison()
    {
        // Each potion costs 5 coins; with fewer, only the current balance is shown and nothing
        // changes.
        if (PlayerManager.numberOfCoins >= 5)
        {
            purchaseSound.Play();
            PlayerManager.numberOfCoins -= 5;
            PlayerManager.speedPotionCount++;
            purchaseInfo.text = "You bought a potion of speed";
        }
        else
        {
            purchaseInfo.text = "Don't enough money." + System.Environment.NewLine + "Current balance: " + PlayerManager.numberOfCoins;
        }
    }
    public void buyJumpPoison()
    {
        if (PlayerManager.numberOfCoins >= 5)
        {
            purchaseSound.Play();
            PlayerManager.numberOfCoins -= 5;
            PlayerManager.jumpPotionCount++;
            purchaseInfo.text = "You bought a potion of gravity";
        }
        else
        {
            purchaseInfo.text = "Don't enough money." + System.Environment.NewLine + "Current balance: " + PlayerManager.numberOfCoins;
        }
    }
    public void buyAttackPoison()
    {
        if (PlayerManager.numberOfCoins >= 5)
        {
            purchaseSound.Play();
            PlayerManager.numberOfCoins -= 5;
            PlayerManager.attackPotionCount++;
            purchaseInfo.text = "You bought a potion of attack";
        }
        else
        {
            purchaseInfo.text = "Don't enough money." + System.Environment.NewLine + "Current balance: " + PlayerManager.numberOfCoins;
        }
    }
    public void buyHPPoison()
    {
        if (PlayerManager.numberOfCoins >= 5)
        {
            purchaseSound.Play();
            PlayerManager.numberOfCoins -= 5;
            PlayerManager.hpPotionCount++;
            purchaseInfo.text = "You bought a potion of health";
        }
        else
        {
            purchaseInfo.text = "Don't enough money." + System.Environment.NewLine + "Current balance: " + PlayerManager.numberOfCoins;
        }
    }
    public void buyCharacter()
    {
        if (PlayerManager.numberOfCoins >= 15)
        {
            // The 15 coins are taken first. Which switch flag is then set depends on the hero
            // found in the last Update.
            PlayerManager.numberOfCoins -= 15;
            if (samurai != null)
            {
                purchaseSound.Play();
                purchaseInfo.text = "You bought an Archer";
                PlayerManager.isSwitchingSamuraiToArcher = true;
            }
            if (archer != null)
            {
                purchaseSound.Play();
                purchaseInfo.text = "You bought a Samurai";
                PlayerManager.isSwitchingArcherToSamurai = true;
            }
        }
        else
        {
            purchaseInfo.text = "Don't enough money." + System.Environment.NewLine + "Current balance: " + PlayerManager.numberOfCoins;
        }
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.layer == 7)
        {
            isOnTrigger = true;
        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.layer == 7)
        {
            // Leaving while the shop is open is ignored, so the zone stays active and B can still
            // close the shop.
            if (!PlayerManager.isInShop)
            {
                isOnTrigger = false;
            }
        }
    }
}
