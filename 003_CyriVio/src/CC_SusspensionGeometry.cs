/*
 * Sets a car body's height and its four wheel controllers from suspension geometry settings. When
 * the object is enabled or validated while active in the hierarchy, it looks up the rims group and
 * the body under the parent's "Susspension" child. It then fetches the four WheelController
 * components, sets the body height from properties.ParkingHeight(parametrs) and passes itself to
 * each wheel's Setup. Only parametrs is written by OnSave and read by OnLoad; properties is not
 * persisted by this class.
 */
using UnityEngine;
using GamePlay;
using HierarchyWindowExtension;

[Icon("Assets/Editor Extensions/Hierarchy Window Extensions/Icons/controler.psd", typeof(CC_SusspensionGeometry))]
public class CC_SusspensionGeometry : CustomizationController
{
    [Header("wheels gfx")]
    public WheelController wheelController_frontLeft;
    public WheelController wheelController_frontRight;

    public WheelController wheelController_rearRight;
    public WheelController wheelController_rearLeft;

    [Header("groups")]
    public Transform gfxSuspension;
    public Transform body;


    [HideInInspector]
    public SusspensionGeometryProperties properties = new SusspensionGeometryProperties();
    public SusspensionGeometryParametrs parametrs = new SusspensionGeometryParametrs();

    public override string controllerPreffName
    {
        get
        {
            // The preference key is built from the GameObject's name, so renaming the object
            // changes which saved entry it uses.
            return "CS" + name;
        }
    }

    public void CollectAllTransforms()
    {
        // These lookups run only when the field is still unset, so a group assigned in the
        // inspector is kept.
        gfxSuspension = gfxSuspension ?? transform.parent.FindChild("Susspension").FindChild("[ccc_i] Rims");
        body = body ?? transform.parent.FindChild("Susspension").FindChild("Body");


        // The wheels are looked up again on every call, and a missing child named "Wheel_..."
        // stops the whole setup with an exception.
        wheelController_frontLeft = gfxSuspension.FindChild("Wheel_FrontLeft").GetComponent<WheelController>();
        wheelController_frontRight = gfxSuspension.FindChild("Wheel_FrontRight").GetComponent<WheelController>();

        wheelController_rearLeft = gfxSuspension.FindChild("Wheel_RearLeft").GetComponent<WheelController>();
        wheelController_rearRight = gfxSuspension.FindChild("Wheel_RearRight").GetComponent<WheelController>();



    }

    protected override void OnEnable()
    {
        OnValidate();

    }

    public void Refresh()
    {
        OnEnable();
    }

    void OnValidate()
    {
        // Inactive objects are skipped, so validating a disabled prefab in the editor changes
        // nothing.
        if (gameObject.activeInHierarchy)
        {
            CollectAllTransforms();


            body.transform.localPosition = Vector3.up * properties.ParkingHeight(parametrs);
            wheelController_frontLeft.Setup( this);
            wheelController_frontRight.Setup(  this);
            wheelController_rearLeft.Setup( this);
            wheelController_rearRight.Setup(  this);


            // The height is computed again after the Setup calls, because the wheels receive this
            // controller and with it access to parametrs, which ParkingHeight reads.
            body.transform.localPosition = Vector3.up * properties.ParkingHeight(parametrs);
        }
    }

    public override void RemoteSet(CustomizationController cc)
    {
    }

    public override void OnSave(string path)
    {
        parametrs.Save(path);

        
    }

    public override void OnLoad(string path)
    {
        parametrs.Load(path);

    }

    public override void OnLoadRandom()
    {
        
    }
}
