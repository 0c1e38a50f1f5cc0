/*
 * Places clickable markers over the customizable parts of the car in the garage and drives the
 * marker circle and the item indicator. Start collects the child markers into a pool and hides
 * them. DeployButtons walks the garage's current item or paint list, gives each usable anchor one
 * pooled marker, hides the rest, then sets deployed and marks the selected marker. Each marker
 * reads deployed, alphaStep and alphaOfVisibleButton from this singleton every frame. Update runs
 * a shared dimming factor, turns the circle toward the camera, fades the circle with the GUI state
 * and fades the indicator with item focus.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;

public class GUIOnCar : GUIPanelSingleton<GUIOnCar> 
{
    private CanvasRenderer itemOrderIndicatorRenderer;
    public Transform itemOrderIndicator;
    public float itemmOrderIndicatorRadius;

    public List<GUI_OnCarButton> allButtons;
    [HideInInspector]
    public Quaternion rotation;

    public Renderer circleRenderer;    
    private Transform circleTransform;
    /// <summary>
    /// DouseBottons sets this flag; Update then drives alphaDouse down toward -1 and clears the
    /// flag, after which alphaDouse climbs back to 1.
    /// </summary>
    private bool fadeDouse;
    private float alphaDouse = 1f;
    private float circleAlpha;
    private float indicatorAlpha;

    /// <summary>
    /// Target circle alpha: 0.75 in the garage and 0 in any other GUI state, set by the
    /// state-change handler subscribed in Start.
    /// </summary>
    private float circleAphaTarget;
    [Range(0,1)]
    public float alphaStep = 0.9f;

    public float maxAlphaOfVisibleButton = 0.9f;
    public float alphaOfVisibleButton
    {
        get
        {
            // alphaDouse is floored at 0.5, so dimming never takes a marker below half of
            // maxAlphaOfVisibleButton; with the default 0.9 the alpha ranges from 0.45 to 0.9.
            return Mathf.Max(alphaDouse, 0.5f) * maxAlphaOfVisibleButton;
        }
    }
    

    public bool deployed;
    Tweener t;
    public CameraDolly OnCarDolly;

    public void DouseBottons()
    {
        fadeDouse = true;
    }

    public override void Awake()
    {
        base.Awake();
        circleTransform = circleRenderer.transform;
        itemOrderIndicatorRenderer = itemOrderIndicator.GetComponent<CanvasRenderer>();

        instance = this;
        // The on-car dolly is fetched in Awake, so the camera dolly controller's instance must
        // already exist at that point.
        OnCarDolly = SingletonBehaviour<CameraDollyController>.instance.OnCarCamera;
    }
    int btnsCount;
    public override void Start()
    {
        base.Start();
        allButtons = new List<GUI_OnCarButton>();
        GUI_OnCarButton btn;

        // Only children that have a GUI_OnCarButton join the pool; btnsCount is then reset from
        // the child count to the pool size, which caps how many anchors can get a marker.
        btnsCount = transform.childCount;
        for (int i = 0; i < btnsCount;i++ )
        {
            // The assignment sits inside the condition, and Unity's bool conversion of the
            // component is false when the child has none.
            if (btn = transform.GetChild(i).GetComponent<GUI_OnCarButton>())
            {
                allButtons.Add(btn);
                btn.gameObject.SetActive(false);
            }
        }
        btnsCount = allButtons.Count;

        // Subscribed once in Start; the lambda runs on every later state change.
        SingletonBehaviour<GUIManager>.instance.OnStateChanged += () =>
        {
            if (SingletonBehaviour<GUIManager>.instance.State == GUIManager.GUIstate.Garage)
            {
                circleAphaTarget = 0.75f;
            }
            else
            {
                circleAphaTarget = 0;
            }
        };
    }

    public override void Activate(bool instant = false)
    {
        base.Activate(instant);
    }

    public override void Deactivate(bool instant = false)
    {
        base.Deactivate(instant);
        HideOnCar();
        deployed = false;
    }    
    public void Deactivate(bool hideOnCar, bool instant = false)
    {
        base.Deactivate(instant);

        HideOnCar();
        deployed = false;
    }

    public void Activate_AndDeployButtons()
    {
        Activate();
        DeployButtons();
    }

    public void Activate_AndDeployButtons(float delay)
    {
        Activate();
        DeployButtons(delay);
    }

    /// <summary>
    /// Deploys after the delay, at the end of that frame. deployed stays false until then, so no
    /// marker can show in the meantime.
    /// </summary>
    public void DeployButtons(float delay)
    {
        deployed = false;
        StartCoroutine(deployButtonsWithDelay(delay));
    }

    IEnumerator deployButtonsWithDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        yield return new WaitForEndOfFrame();
        DeployButtons();
    }

    public void DeployButtons()
    {
        // iter is the next free pooled marker. Each deployment uses one, and both loops stop once
        // all btnsCount markers are taken.
        int iter = 0;
        switch(GUIPanelSingleton<GUIGarage>.instance.customizationType)
        {
            case GUIGarage.CustomizationType.BODY_PARTS:
                foreach (var item in GUIPanelSingleton<GUIGarage>.instance.carEditRoot.ccc_monoPlayerItemList)
                {
                    foreach (var anchor in item.sceneGuiAnchors)
		                {
                            // A body-part anchor gets a marker when its transform is null or
                            // active in the hierarchy; anchors on inactive objects are skipped and
                            // use no marker.
                            if (anchor.transform == null  || anchor.transform.gameObject.activeInHierarchy)
                            {
                                allButtons[iter].Deploy(item, anchor);
                                iter++;
                                if (iter == btnsCount)
                                {
                                    // This break leaves only the anchor loop; the check after the
                                    // loop leaves the item loop as well.
                                    break;
                                }
                            }
		                    
		                }

                    if (iter == btnsCount)
                    {
                        break;
                    }
                }
            break;

            case GUIGarage.CustomizationType.PAINTWORK:
                // A paint gets markers for its own anchors first and then for its external
                // anchors, and a null list is skipped. For example, with 6 markers and paints of 4
                // and 3 anchors, the second paint gets 2 markers and the loop ends.
                foreach (var paint in GUIPanelSingleton<GUIGarage>.instance.carEditRoot.ccc_paintAllItemList)
                {
                    if (paint.sceneGuiAnchors != null)
                    {
                        foreach (var anchor in paint.sceneGuiAnchors)
                        {
                            if(iter == btnsCount)
                            {
                                break;
                            }
                            allButtons[iter].Deploy(paint, anchor);
                            iter++;
                        }
                    }
			                
                    if(paint.externSceneGuiAnchors != null)
                    {
                        foreach (SceneGuiAnchor anchor in paint.externSceneGuiAnchors)
                        {
                            if(iter == btnsCount)
                            {
                                break;
                            }
                            allButtons[iter].Deploy(paint, anchor);
                            iter++;
                        }
                    }

                    if (iter == btnsCount)
                    {
                        break;
                    }
                }
            break;
        }



        // Markers from iter up to btnsCount are hidden, so markers from an earlier deployment do
        // not stay on screen.
        if (iter < btnsCount)
        {
            //deactivate uselesess buttons
            for (int i = iter; i < btnsCount;i++ )
            {
                allButtons[i].Discharche();
            }
        }

        // deployed is set only after every marker is placed; the markers show nothing while it is
        // false.
        deployed = true;

        UpdateSelectionOnButtons();
    }

    public void UpdateSelectionOnButtons()
    {
        foreach(GUI_OnCarButton btn in instance.allButtons)
        {
            // Selection is recomputed on each deployment: a marker is selected when its controller
            // is the garage's current controller.
            btn.IsSelected = btn.targetController == GUIPanelSingleton<GUIGarage>.instance.currentController;
        }
    }

    public void HideOnCar()
    {
    }

    public void PositionDolly(Transform button, Transform part, SceneGuiAnchor _anchor)
    {
        // The camera position is the anchor's cameraPosition in the part's local space. The target
        // is cameraTarget, or the anchor's own position when cameraTarget is left at zero.
        OnCarDolly.transform.position = part.transform.TransformPoint(_anchor.cameraPosition);

        if (_anchor.cameraTarget != Vector3.zero)
        {
            OnCarDolly.cameraDollProperties.target = part.transform.TransformPoint(_anchor.cameraTarget);
        }
        else
        {
            OnCarDolly.cameraDollProperties.target = part.transform.TransformPoint(_anchor.position);
        }

        SingletonBehaviour<CameraDollyController>.instance.Attach(OnCarDolly, -1);
    }

    void Update()
    {
        
        if(fadeDouse)
        {
            // At 6 units per second, alphaDouse falls from 1 to -1 in about a third of a second
            // and rises again at the same rate once fadeDouse clears. Because of the 0.5 floor in
            // alphaOfVisibleButton, only the stretch from 1 to 0.5 changes the markers.
            alphaDouse = Mathf.MoveTowards(alphaDouse, -1, Time.deltaTime * 6f);
            if(alphaDouse < -0.999f)
            {
                fadeDouse = false;
            }
        }
        else
        {
            alphaDouse = Mathf.MoveTowards(alphaDouse, 1, Time.deltaTime * 6f);
        }

        // The circle turns toward the camera around its vertical axis only: pitch and roll are
        // zeroed and the yaw is shifted by 90 degrees.
        circleTransform.LookAt(Camera.main.transform);
        var euler = circleTransform.eulerAngles;
        euler.z = 0;
        euler.x = 0;
        euler.y -= 90;
        circleTransform.eulerAngles = euler;

        Color color = Color.white;
        if (GUIPanelSingleton<GUITouchSystem>.instance.pressed)
        {
            // While the touch system reports a press, the circle fades out at 5 per second;
            // otherwise it moves toward its target at 1 per second. Both use unscaled time, so
            // time scale does not change the speed.
            circleAlpha = Mathf.MoveTowards(circleAlpha, 0,Time.unscaledDeltaTime * 5f);
        }
        else
        {
            circleAlpha = Mathf.MoveTowards(circleAlpha, circleAphaTarget, Time.unscaledDeltaTime);
        }

        if (GUIPanelSingleton<GUIGarage>.instance !=null)
        {
            indicatorAlpha = Mathf.MoveTowards(indicatorAlpha, (GUIPanelSingleton<GUIGarage>.instance.isFocusedOnItem) ? 1 : 0, Time.unscaledDeltaTime);
        }
        else
        {
            indicatorAlpha = 0;
        }

        // The indicator is never more opaque than the circle: with the circle at 0.3 and focus
        // pushing toward 1, the indicator stays at 0.3.
        indicatorAlpha = Mathf.Clamp(indicatorAlpha, 0, circleAlpha); 

        itemOrderIndicator.LookAt(Camera.main.transform);
        color.a = circleAlpha;
        circleRenderer.material.SetColor("_TintColor", color);
        itemOrderIndicatorRenderer.SetAlpha(indicatorAlpha);
    }
}
