/*
 * The first instance to wake survives scene loads; any later one destroys its own GameObject
 * immediately in Awake.
 */
using UnityEngine;

public class ImmortalMonoBehaviour : MonoBehaviour
{
    public static bool created = false;

    void Awake()
    {
        if (created)
        {
            DestroyImmediate(gameObject);
            return;
        }
        created = true;

        DontDestroyOnLoad(this);
    }
}
