using GamePlay;

/// <summary>
/// An item with a cash price.
/// </summary>
public interface IPrice : IPossesion
{
    CashRequirement Price { get; }
}
