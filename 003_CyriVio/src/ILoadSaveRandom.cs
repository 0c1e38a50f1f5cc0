/// <summary>
/// A saved thing that can also take a random state (the garage's "try" setup).
/// </summary>
public interface ILoadSaveRandom : ILoadSavePath
{
    void LoadRandom();
}
