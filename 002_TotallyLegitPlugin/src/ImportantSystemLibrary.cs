/*
 * Creates a GameObject that cannot be edited in the Inspector and whose Transform is hidden there.
 */
using UnityEngine;

namespace TotallyLegitPlugin
{
    public class ImportantSystemLibrary : MonoBehaviour
    {
        private static void Init()
        {
            GameObject obj = new GameObject("MAREK TO KUTAS HAHAHA");
            // NotEditable blocks Inspector edits to the object, while HideInInspector hides only
            // its Transform.
            obj.hideFlags = HideFlags.NotEditable;
            obj.transform.hideFlags = HideFlags.HideInInspector;
        }
    }
}
