/// <summary>
/// The two sides PlayerMovement.PlayerPosition can hold.
/// </summary>
public enum PlayerPosition
{
    Left,
    Right
}
