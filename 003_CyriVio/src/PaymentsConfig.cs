using System.Collections.Generic;
using CyriVio.MultiplatformSDK;

/// <summary>
/// Plain settable Payments config: the game, the player, the payment server and the products.
/// </summary>
public class PaymentsConfig : Payments.IPaymentsConfig
{
    public string GameId { get; set; }
    public string PlayerId { get; set; }
    public string MainServerUrl { get; set; }
    public string AndroidPublicKey { get; set; }
    public Dictionary<string, GameProduct> ProductsList { get; set; }
}
