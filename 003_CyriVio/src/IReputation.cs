/// <summary>
/// An item that gives reputation when owned.
/// </summary>
public interface IReputation
{
    int reputation { get; }
}
