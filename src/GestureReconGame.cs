/*
 * Has no members; Scenes attaches it to the main camera.
 */
using UnityEngine;

public class GestureReconGame : MonoBehaviour
{
}
