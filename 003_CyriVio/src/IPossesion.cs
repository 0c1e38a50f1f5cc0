/// <summary>
/// An item the player can own: Get gives it, Buy pays for it and tells whether it is owned after.
/// </summary>
public interface IPossesion
{
    bool possession { get; }
    bool isFreeItem { get; set; }
    void Get();
    bool Buy();
}
