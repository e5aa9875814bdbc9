/// <summary>
/// Where the player stands; WallTrigger sets it and ONGROUND is the default.
/// </summary>
public enum MovementStates
{
    ONGROUND,
    INAIR,
    ONWALL
}
