/*
 * Adds one coin to the shared PlayerManager count and destroys itself when a layer-7 object enters
 * its trigger.
 */
using UnityEngine;

public class Coin : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.layer == 7)
        {
            PlayerManager.numberOfCoins++;
            Destroy(gameObject);
        }
    }
}
