/// <summary>
/// An object that stands for one value of an enum, written by EnumIndexer.OverdriveAllEnumIndexers.
/// </summary>
public interface IEnumIndex
{
    int enumIndex { get; set; }
}
