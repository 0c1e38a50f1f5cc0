namespace GamePlay.Items
{
    /// <summary>
    /// A body kit for a car: an item that is bought and owned like the others, and that counts
    /// 1.5 times its price towards the reputation from items.
    /// </summary>
    public class BodyKit : MonoPlayerItem
    {
    }
}
