/*
 * Holds only the player's spawn x, which Scenes sets to -4.
 */
using UnityEngine;

public class ScalingManager : MonoBehaviour
{
    public float playerSpawnX;
}
