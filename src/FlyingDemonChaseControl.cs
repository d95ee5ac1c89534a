/*
 * A trigger zone that sets chase on every listed flying demon when a Samurai- or Archer-tagged
 * collider enters, and clears it on exit.
 */
using UnityEngine;

public class FlyingDemonChaseControl : MonoBehaviour
{
    public FlyingDemon[] demonsArray;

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

        // Unity treats destroyed objects as null, so the zone destroys itself once every demon is
        // gone, or on the first frame if the array is empty.
        for(int i = 0; i < demonsArray.Length; i++)
        {
            if(demonsArray[i] != null)
            {
                areAllDemonsGone = false;
            }
        }

        if(areAllDemonsGone)
        {
            Destroy(gameObject);
        }
    }
}
