/*
 * One pooled on-car marker that GUIOnCar places over a car part or paint anchor. Deploy sets its
 * icon, target and position. Each frame, Update tracks whether the item is owned, checks the
 * anchor's visibility and fades between two images: the icon for unselected or locked parts and a
 * spinning gear for the selected owned part. Clicking a visible marker makes its target the item
 * or paint being edited in the garage. The marker's scale grows with camera distance, so it keeps
 * a steady size on screen.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using GamePlay.Customization.Controllers;

public class GUI_OnCarButton : MonoBehaviour
{
    private CCC_MonoPlayerItem controller;
    private CCC_Paint paint;
    [NonSerialized]
    public IListNavigate targetController;
    private IActualItemPossesion iActualItemPossesion;

    private SceneGuiAnchor anchor;

    private Transform partTransform;
    /// <summary>
    /// Both colours are white and differ only in alpha, 0.85 against 0.
    /// </summary>
    static Color visibleColor = new Color(1, 1, 1, 0.85f);
    static Color unvisibleColor = new Color(1, 1, 1, 0);

    public Button Button;
    public Image GearImage;
    public RectTransform GearTransform;
    private bool possesionState = true;

    /// <summary>
    /// Scale per unit of camera distance, shared by all markers: 10 units away gives a scale of 2,
    /// times buttonRescale.
    /// </summary>
    public static float buttonSize = 0.2f;

    private float buttonRescale = 1;

    public bool IsVisible;
    public bool IsSelected;
    private bool awaked;
    private bool forceToCheckPossesion;

    private void Awake()
    {
        Button = GetComponent<Button>();
        // The first child must carry the gear image, and it starts at 0.8 scale.
        GearImage = transform.GetChild(0).GetComponent<Image>();
        GearTransform = transform.GetChild(0).GetComponent<RectTransform>();
        GearTransform.localScale = Vector3.one * 0.8f;
        awaked = true;
    }
    public void Deploy(CustomizationController targetController, SceneGuiAnchor anchor)
    {
        // Unity does not run Awake on an object that has never been active, so Deploy runs it by
        // hand; the awaked flag stops it from running twice.
        if(!awaked)
        {
            Awake();
        }
        
        if (targetController is CCC_MonoPlayerItem || targetController is CCC_LicensePlate)
        {
            Button.image.sprite = SingletonBehaviour<GlobalAssets>.instance.itemIcon;
            // Item targets track ownership, and forceToCheckPossesion makes the next Update run
            // the possession check at once.
            checkPossesion = true;
            forceToCheckPossesion = true;
        }
        else if(targetController is CCC_Paint)
        {
            Button.image.sprite = SingletonBehaviour<GlobalAssets>.instance.paintIcon;
            checkPossesion = false;
            // A paint marker is never locked, whatever item the pooled marker showed before.
            possesionState = true;
        }
        iActualItemPossesion = targetController as IActualItemPossesion;

        Button.onClick.RemoveAllListeners();
        Button.onClick.AddListener(OnClick);
        gameObject.SetActive(true);
        // Moving to a different anchor hides both images, so they fade in from zero at the new
        // place instead of fading across.
        if (this.anchor != anchor)
        {
            Button.image.enabled = false;
            GearImage.enabled = false;
        }
        this.targetController = (IListNavigate)targetController;
        this.anchor = anchor;

        partTransform = targetController.transform;
        transform.position = anchor.worldPosition(partTransform);
    }

    public void Discharche()
    {
        gameObject.SetActive(false);
    }

    public void OnClick()
    {

        // Clicks do nothing unless IsVisible is true.
        if (IsVisible)
        {
            if (targetController is CCC_Paint)
            {
                GUIPanelSingleton<GUIGarage>.instance.carEditRoot.currentEdited_MPP = (CCC_Paint)targetController;

                GUIPanelSingleton<GUIGarage>.instance.OnPaintChanged();
                
            }
            else
            {
                GUIPanelSingleton<GUIGarage>.instance.carEditRoot.currentEdited_MPI = (CollectionCustomizationController)targetController;

                GUIPanelSingleton<GUIGarage>.instance.OnMPItemChanged();
            }
        }
    }

    bool checkPossesion;
    void Update()
    {

        // && binds tighter than ||, so this runs when forced, or when the item is tracked and the
        // cached state differs from the item's possession. Each run flips possesionState once and
        // swaps between the item icon and the locked icon.
        if (forceToCheckPossesion || ( checkPossesion)  && possesionState != iActualItemPossesion.actualItemPossesion)
        {
            possesionState = !possesionState;
            if(possesionState)
            {
                Button.image.sprite = SingletonBehaviour<GlobalAssets>.instance.itemIcon;
                buttonRescale = 1;
            }
            else
            {
                Button.image.sprite = SingletonBehaviour<GlobalAssets>.instance.lockedIcon;
            }
            forceToCheckPossesion = false;
        }

        if(!possesionState)
        {
            // Locked markers grow to 1.1, or 1.4 when selected; owned markers stay at 1.
            buttonRescale = IsSelected ? 1.4f : 1.1f;
        }
        else
        {
            buttonRescale = 1f;
        }

        // The anchor counts as visible only when its score beats GUIOnCar's alphaStep; with the
        // default 0.9, a score of 0.95 passes and 0.85 does not.
        bool buttonEnable = (anchor != null && partTransform != null && anchor.visabilitySphere.Visability(Camera.main, anchor, partTransform) > GUIPanelSingleton<GUIOnCar>.instance.alphaStep);

        // The icon shows on visible markers that are unselected or locked, and the gear only on
        // the selected owned marker, without a visibility check. Nothing shows before GUIOnCar
        // sets deployed.
        bool armButton =  GUIPanelSingleton<GUIOnCar>.instance.deployed && buttonEnable && (!IsSelected || !possesionState);
        bool gearButton = GUIPanelSingleton<GUIOnCar>.instance.deployed && IsSelected && possesionState;

        // A newly enabled image starts transparent, so it fades in instead of popping.
        if (armButton && !Button.image.enabled)
        {		    
            Button.image.enabled = true;
            Button.image.color = unvisibleColor;
        }

        if (gearButton && !GearImage.enabled)
        {
            GearImage.enabled = true;
            GearImage.color = unvisibleColor;
        }


        if (Button.image.enabled)
        {
            // Lerping by 15 times deltaTime closes about a quarter of the gap per frame at 60 fps;
            // the target is 0.85 times the shared marker alpha.
            Button.image.color = Color.Lerp(Button.image.color, (armButton) ? visibleColor * GUIPanelSingleton<GUIOnCar>.instance.alphaOfVisibleButton : unvisibleColor, Time.deltaTime * 15f);
        }

        if (GearImage.enabled)
        {
            GearImage.color = Color.Lerp(GearImage.color, (gearButton) ? visibleColor * GUIPanelSingleton<GUIOnCar>.instance.alphaOfVisibleButton : unvisibleColor, Time.deltaTime * 15f);
            // The gear spins at 100 degrees per second of real time.
            GearTransform.localEulerAngles = Vector3.forward * Time.realtimeSinceStartup * 100;
        }

        if (GearImage.enabled || Button.image.enabled)
	    {
            transform.rotation = Camera.main.transform.rotation;
            // The marker faces the camera and scales with distance, so its size on screen stays
            // about the same.
            transform.localScale = Vector3.one * Vector3.Distance(Camera.main.transform.position, transform.position) * buttonSize * buttonRescale;
	    }        

        // An image is disabled only after its fade-out brings its alpha below 0.01.
        if (GearImage.enabled && !gearButton)
        {
            if (GearImage.color.a < 0.01f)
            {
                GearImage.enabled = false;
            }
        }

        if (Button.image.enabled && !armButton)
        {
            if(Button.image.color.a < 0.01f)
            {
                Button.image.enabled = false;
            }
        }

    }
}
