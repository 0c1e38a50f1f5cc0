/// <summary>
/// An item shown in a garage list; orderInMenu is its place when the list is reordered.
/// </summary>
public interface IPlayerItem
{
    int orderInMenu { get; }
}
