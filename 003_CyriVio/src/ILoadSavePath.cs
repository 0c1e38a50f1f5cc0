/// <summary>
/// Something that keeps its state under a dotted path in the saved data.
/// </summary>
public interface ILoadSavePath
{
    LoadState loadState { get; set; }
    void Load(string path);
    void Save(string path);
}
