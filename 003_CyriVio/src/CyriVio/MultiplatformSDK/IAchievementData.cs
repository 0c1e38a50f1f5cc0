namespace CyriVio.MultiplatformSDK
{
    /// <summary>
    /// An achievement with its id on each platform.
    /// </summary>
    public interface IAchievementData
    {
        string GoogleId { get; }
    }
}
