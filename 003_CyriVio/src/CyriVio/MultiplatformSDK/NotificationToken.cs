/*
 * Holds a device's push token with its device id and platform, and converts it to and from one
 * space-separated string; the raw bytes are JsonIgnore, so JSON carries them only as the Base64
 * EncodedToken.
 */
using System;

namespace CyriVio.MultiplatformSDK
{
    public class NotificationToken
    {
        public string DeviceId { get; set; }
        public string Platform { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public byte[] Token { get; set; }
        public string EncodedToken
        {
            get
            {
                return Convert.ToBase64String(Token);
            }
            set
            {
                Token = Convert.FromBase64String(value);
            }
        }

        public override string ToString()
        {
            return DeviceId + " " + Platform + " " + EncodedToken;
        }

        public static NotificationToken FromString(string serializedToken)
        {
            // Split() with no arguments splits on whitespace, so DeviceId and Platform must hold
            // no spaces to round-trip; Base64 has none, and parts past the third are ignored.
            var splitData = serializedToken.Split();
            if (splitData.Length < 3)
            {
                return null;
            }
            return new NotificationToken()
            {
                DeviceId = splitData[0],
                Platform = splitData[1],
                EncodedToken = splitData[2]
            };
        }
    }
}
