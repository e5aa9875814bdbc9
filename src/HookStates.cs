/// <summary>
/// The grappling hook's states; NONE is the idle default that firing needs.
/// </summary>
public enum HookStates
{
    NONE,
    GROW,
    SHRINK,
    PULLTOWARDSOBJECT,
    PULLOBJECTTOPLAYER,
    HoldHook
}
