using GamePlay.Customization.Containers;
using UnityEngine;

/// <summary>
/// Assets shared by the whole game, set on one object of the scene.
/// </summary>
public class GlobalAssets : SingletonBehaviour<GlobalAssets>
{
    [Header("garage")]
    public C_LicensePlate licensePlates;
    public Material ghostMaterial;
    public Sprite itemIcon;
    public Sprite paintIcon;
    public Sprite lockedIcon;
    [SerializeField]
    Material m_defaultUICarpaintSample;
    /// <summary>The material UI meshes drawn by hand (UILineLink) render with.</summary>
    public Material defaultUIMaterial;

    [Header("race")]
    public TrackManager TracksContainer;
    public Color hudPerfectColor = Color.green;
    public Color failColor = Color.red;
    public Sprite defaultAvatar;
    public Sprite defaultFlag;
    public GameObject[] commonObjectsForLevels = new GameObject[0];

    /// <summary>
    /// Puts the objects every race needs (commonObjectsForLevels) into the race scene, and takes the
    /// scene's tracks when none is set.
    /// </summary>
    public void InstantiateCommonObjectsForLevels()
    {
        foreach (GameObject prefab in commonObjectsForLevels)
            if (prefab != null)
                Instantiate(prefab);
        if (TracksContainer == null)
            TracksContainer = FindObjectOfType<TrackManager>() ?? new GameObject("Tracks").AddComponent<TrackManager>();
    }

    /// <summary>
    /// The material each paint icon of the paint grid copies and colours.
    /// </summary>
    public static Material defaultUICarpaintSample
    {
        get { return instance.m_defaultUICarpaintSample; }
    }

    [Header("players")]
    /// <summary>
    /// Country flags, each named after its country code ("US", "PL").
    /// </summary>
    public Sprite[] flags = new Sprite[0];

    /// <summary>
    /// The flag of a country or locale code ("US", "en_US", "en-US"); defaultFlag when unknown.
    /// </summary>
    public Sprite GetFlag(string country)
    {
        string code = (country ?? string.Empty).Replace('-', '_');
        code = code.Substring(code.LastIndexOf('_') + 1);
        foreach (Sprite flag in flags)
        {
            if (flag != null && string.Equals(flag.name, code, System.StringComparison.OrdinalIgnoreCase))
                return flag;
        }
        return defaultFlag;
    }
}
