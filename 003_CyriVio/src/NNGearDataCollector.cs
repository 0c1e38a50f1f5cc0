/// <summary>
/// Marks a race in which gear data is gathered for automatic shifting; the race's scoring looks for
/// it. It gathers nothing itself.
/// </summary>
public class NNGearDataCollector : SingletonBetterBehaviour<NNGearDataCollector>
{
}
