/*
 * Instance is whichever copy ran Awake last; PlayerPosition is only stored.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    public static PlayerMovement Instance;

    public PlayerPosition PlayerPosition { get; set; }

    private void Awake()
    {
        Instance = this;
    }
}
