/*
 * Base for damageable objects: GetDamage lowers lives and calls the overridable Die once lives
 * reach zero or less.
 */
using UnityEngine;

public class Entity : MonoBehaviour
{
    protected int lives;
    public virtual void GetDamage(int damage)
    {
        lives -= damage;
        if (lives <= 0)
        {
            Die();
        }
    }

    public virtual void Die()
    {
        Destroy(gameObject, 0.3f);
    }
}
