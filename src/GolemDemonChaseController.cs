/*
 * A trigger zone that toggles chase on its listed golems as a Samurai- or Archer-tagged collider
 * enters or leaves.
 */
using UnityEngine;

public class GolemDemonChaseController : MonoBehaviour
{
    public GolemDemon[] demonsArray;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Samurai") || collision.CompareTag("Archer"))
        {
            foreach (var demon in demonsArray)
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

        // Destroyed golems read as null, so the zone removes itself after the last one is gone, or
        // at once for an empty array.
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
