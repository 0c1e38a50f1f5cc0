/// <summary>
/// A product of the shop as the store ids know it; GameProduct reads it.
/// </summary>
public interface IProductData
{
    string Name { get; }
    string Price { get; }
    string GoogleProductID { get; }
    string iOSProductID { get; }
    string FacebookID { get; }
}
