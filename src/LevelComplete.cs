/*
 * Level exit zone. While a layer-7 object is inside the trigger, it shows a hint, and pressing L
 * advances PlayerManager.level. Below level 2, this loads the next scene through
 * GameProcessManager.NextLevel. At level 2, it only sets the level to 3 and hides the hint,
 * without changing scenes.
 */
using TMPro;
using UnityEngine;

public class LevelComplete : MonoBehaviour
{
    public GameObject levelHint;
    private bool isOnTrigger;

    private void Update()
    {
        if (isOnTrigger)
        {
            // Once the level is 3, neither branch matches, so the hint stays hidden.
            if (PlayerManager.level == 2)
            {
                levelHint.GetComponentInChildren<TextMeshProUGUI>().text = "This is last level     " + "Press L to pass";
                levelHint.SetActive(true);
                if (Input.GetKeyDown(KeyCode.L))
                {
                    PlayerManager.level = 3;
                    levelHint.SetActive(false);
                }
            }
            if (PlayerManager.level < 2)
            {
                levelHint.SetActive(true);
                if (Input.GetKeyDown(KeyCode.L))
                {
                    // The level is raised before NextLevel, which loads the scene for the new
                    // value.
                    PlayerManager.level++;
                    GameProcessManager.NextLevel();
                    levelHint.SetActive(false);
                }
            }
        }
        else
        {
            levelHint.SetActive(false);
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
            // Leaving is ignored while the shop is open, so the zone still counts as occupied.
            if(!PlayerManager.isInShop)
            {
                isOnTrigger = false;
            }
        }
    }
}
