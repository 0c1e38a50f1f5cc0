/*
 * Wraps one product entry from the game's data, choosing at construction the store identifier that
 * matches the running Unity platform, and later holding the store-reported local price and
 * currency.
 */
using UnityEngine;

namespace CyriVio.MultiplatformSDK
{
    public class GameProduct
    {
        public GameProduct(IProductData product)
        {
            ProductId = product.Name;

            Price = product.Price;

            // Any platform not listed, such as the editor or a desktop build, leaves PlatformId
            // null, and Payments then treats the product as unavailable.
            switch(Application.platform)
            {
                case RuntimePlatform.Android:
                    PlatformId = product.GoogleProductID;
                    break;

                case RuntimePlatform.IPhonePlayer:
                    PlatformId = product.iOSProductID;
                    break;

                case RuntimePlatform.OSXWebPlayer:
                case RuntimePlatform.WindowsWebPlayer:
                case RuntimePlatform.WebGLPlayer:
                    PlatformId = product.FacebookID;
                    break;
            }
        }

        public string ProductId { get; private set; }

        public string PlatformId { get; private set; }

        public string Price { get; private set; }
        
        public string LocalPrice { get; set; }

        public string CurrencyCode { get; set; }

        public void SetPrice(string currencyCode, decimal localPrice)
        {
            CurrencyCode = currencyCode;
            // decimal.ToString() uses the current culture, so 4.99 may come out as "4,99".
            LocalPrice = localPrice.ToString();
        }
    }
}
