/// <summary>
/// Something that holds a list of items.
/// </summary>
public interface IItemContainer
{
    int Count { get; }
}
