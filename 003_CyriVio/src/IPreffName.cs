/// <summary>
/// A controller saved under its own name; the name ends its full save path.
/// </summary>
public interface IPreffName
{
    string controllerPreffName { get; }
}
