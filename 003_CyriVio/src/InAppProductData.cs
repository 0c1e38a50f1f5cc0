/// <summary>
/// Plain settable IProductData.
/// </summary>
public class InAppProductData : IProductData
{
    /// <summary>
    /// All five are auto-properties with public setters and no checks, so each stays null until a
    /// caller assigns it.
    /// </summary>
    public string Name { get; set; }
    public string Price { get; set; }
    public string GoogleProductID { get; set; }
    public string iOSProductID { get; set; }
    public string FacebookID { get; set; }
}
