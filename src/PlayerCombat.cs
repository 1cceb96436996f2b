/*
 * Has no members; Scenes attaches it to the Player object.
 */
using UnityEngine;

public class PlayerCombat : MonoBehaviour
{
}
