/// <summary>
/// Extension methods that load or save an object's AutoPreff fields, using its runtime type and the
/// object itself as the target.
/// </summary>
public static class PrefrerenceExtensions
{
    public static void LoadPrefs(this object obj)
    {
        AutoPreff.Load(obj.GetType(), obj);
    }
    public static void SavePrefs(this object obj)
    {
        AutoPreff.Save(obj.GetType(), obj);
    }
}
