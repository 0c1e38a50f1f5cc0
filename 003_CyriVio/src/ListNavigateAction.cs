/// <summary>
/// A step through a list: back to the default item, next, previous or a random one.
/// </summary>
public enum ListNavigateAction
{
    DEFAULT,
    NEXT,
    PREVIOUS,
    RANDOM
}
