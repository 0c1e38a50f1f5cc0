/*
 * Keeps two static customization roots. The scene instance becomes playerCustomization, loads the
 * player's save in Awake, and clones itself into an inactive factory copy under the same parent.
 */
using GamePlay.Customization.Controllers;
using GamePlay.Items;
using UnityEngine;

public class DriveCustomizationRoot : MonoBehaviour
{
    [HideInInspector]
    public bool playerCustomizationMark = true;
    public CCC_CustomizableCar customizationController;
    public CustomizableCar currentCustomizableCar { get { return customizationController.actual; } }

    public static DriveCustomizationRoot playerCustomization;
    public static DriveCustomizationRoot factory;
    public string rootPreffName = string.Empty;
    void OnValidate()
    {
        if (gameObject.activeInHierarchy && !Application.isPlaying)
        {
            // In the editor, filled from the same GameObject only when no controller is assigned
            // yet.
            customizationController = customizationController ?? GetComponent<CCC_CustomizableCar>();
        }
    }

    void Awake()
    {
        if (playerCustomizationMark)
        {
            playerCustomization = this;
            GamePlay.LoadSaveController.LoadPlayer();
            // Cleared before cloning so the clone copies false and its own Awake skips this block
            // instead of cloning again. The flag is restored for this instance afterwards.
            playerCustomizationMark = false;
            factory = Instantiate<DriveCustomizationRoot>(this).GetComponent<DriveCustomizationRoot>();
            factory.gameObject.SetActive(false);
            factory.transform.parent = transform.parent;
            playerCustomizationMark = true;
        }
    }
}
