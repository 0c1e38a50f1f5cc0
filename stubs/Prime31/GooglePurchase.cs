// Stand-in for the Prime31 Google In-App Billing plug-in's purchase and product records
// (Prime31.GooglePurchase, Prime31.GoogleSkuInfo).
namespace Prime31
{
    /// <summary>
    /// Set by hand only; the plug-in's class also fills these from a purchase JSON dictionary.
    /// </summary>
    public class GooglePurchase
    {
        public string packageName;
        public string orderId;
        public string productId;
        public string developerPayload;
        public string type;
        public long purchaseTime;
        public int purchaseState;
        public string purchaseToken;
        public string signature;
        public string originalJson;

        public override string ToString()
        {
            return string.Format("<GooglePurchase> packageName: {0}, orderId: {1}, productId: {2}, developerPayload: {3}, purchaseToken: {4}, purchaseState: {5}", packageName, orderId, productId, developerPayload, purchaseToken, purchaseState);
        }
    }

    public class GoogleSkuInfo
    {
        public string title;
        public string price;
        public string type;
        public string description;
        public string productId;
        public string priceCurrencyCode;
        public long priceAmountMicros;
    }
}
