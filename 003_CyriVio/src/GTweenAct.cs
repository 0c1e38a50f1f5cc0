/// <summary>
/// What to do with a button's panel: leave it, show it, or hide it.
/// </summary>
public enum GTweenAct
{
    NOTHING,
    SHOW,
    DEACTIVATE
}
