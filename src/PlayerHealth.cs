/*
 * Tracks current and maximum health; an upgrade raises both by one.
 */
using UnityEngine;

public class PlayerHealth : MonoBehaviour
{
    public int maxHealth;
    public int health;

    public void UpgradeHealth()
    {
        maxHealth++;
        health++;
    }
}
