/*
 * Gates SDK diagnostic output behind the static ShowDebug switch, adding a prefix to each message
 * before passing it to Unity's Debug.Log; the format overload skips string.Format entirely while
 * the switch is off.
 */
using UnityEngine;

namespace CyriVio.MultiplatformSDK
{
    public class DalviVanLog
    {

        public static bool ShowDebug
        {
            get; set;
        }

        internal static void Log(string log)
        {
            if (ShowDebug)
            {
                Debug.Log("DalviVan_SDK: " + log);
            }
        }

        internal static void Log(string formatStr, params object[] formatParams)
        {
            if (ShowDebug)
            {
                Log(string.Format(formatStr, formatParams));
            }
        }
    }
}
