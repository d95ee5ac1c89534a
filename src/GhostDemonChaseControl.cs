/*
 * A trigger zone that turns chase on for its listed ghosts when a Samurai- or Archer-tagged
 * collider enters, and off on exit.
 */
using UnityEngine;

public class GhostDemonChaseControl : MonoBehaviour
{
    public GhostDemon[] demonsArray;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Samurai") || collision.CompareTag("Archer"))
        {
            foreach(var demon in demonsArray)
            {
                demon.chase = true;
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("Samurai") || collision.CompareTag("Archer"))
        {
            foreach (var demon in demonsArray)
            {
                demon.chase = false;
            }
        }
    }

    private void Update()
    {
        bool areAllDemonsGone = true;

        // Destroyed ghosts compare equal to null, so the zone removes itself once all are gone, or
        // immediately if the array is empty.
        for (int i = 0; i < demonsArray.Length; i++)
        {
            if (demonsArray[i] != null)
            {
                areAllDemonsGone = false;
            }
        }

        if (areAllDemonsGone)
        {
            Destroy(gameObject);
        }
    }
}
