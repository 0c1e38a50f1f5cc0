/// <summary>
/// A list whose current item may be owned or locked.
/// </summary>
public interface IActualItemPossesion
{
    bool actualItemPossesion { get; }
}
