/*
 * Places a wheel, its tire and its rim anchor from suspension geometry, mirrored by the left flag,
 * with front or rear values chosen by the rear flag. CollectAllTransforms must run first to find
 * tire and rimAnchor. Setup must run before SetupCollider, which reads the geometry that Setup
 * stores.
 */
using UnityEngine;

public class WheelController : MonoBehaviour 
{
	public const float suspensionOffset = 0.1f;

	public Tire tire;
	public Transform rimAnchor;

	public bool left;
	public bool rear;
	public CC_SusspensionGeometry susspensionGeometry;
	

	public bool isFlip
	{
		get
		{
			return transform.Find("180") != null;
		}
	}

	/// <summary>
	/// If a child named "180" exists, it becomes the search root; this is the same child isFlip
	/// checks for.
	/// </summary>
	public void CollectAllTransforms()
	{
		var searchRoot = transform.FindChild( "180" );
		if (searchRoot == null)
		{
			searchRoot = transform;
		}
		tire = searchRoot.GetComponentInChildren<Tire>();
		rimAnchor = searchRoot.FindChild( "Rim_Anchor" );
	}

	public void Setup(CC_SusspensionGeometry geometry )
	{
		susspensionGeometry = geometry;
		var param = geometry.parametrs;
		var prop = geometry.properties;

		var contactPoint = prop.ContactPoint(param , rear);


		{
			// For a left front wheel with frontAxisWidth 0.8 and contactPoint.x 0.05, x is -0.85;
			// rear wheels sit at -rearAxisZPosition.
			transform.localPosition = new Vector3
				(
					((left) ? -1 : 1 ) * ((rear) ? (prop.rearAxisWidth + contactPoint.x) : (prop.frontAxisWidth  + contactPoint.x)),
					contactPoint.y, 
					(rear) ? -prop.rearAxisZPosition : prop.frontAxisZPosition
				);

			transform.localEulerAngles = new Vector3
				(
					0,
					0,
					((left) ? -1 : 1 ) * param.negativeCamber.value * param.balancedCamberScalar( rear )
				);

			tire.transform.localPosition = -Vector3.right * suspensionOffset;
		}
		rimAnchor.localPosition = -Vector3.right * 0.105f;

		// The range change and size correction run before xyScale, tireWidth and tireDiemeter are
		// read below.
		param.negativeCamber.ChangeRange(prop.negativeCamberRange);

		param.lastUsedProperties = prop;
		param.AutoCorrectSizes(prop);

		var locScale = Vector3.one;
		locScale.y = locScale.x = param.xyScale;
		// Rear depth is scaled by 1.1 and front depth by 0.8, so a tireWidth of 0.2 becomes 0.22
		// on a rear wheel.
		var scaleRear = ((rear) ? 1.1f : 0.8f);

		locScale.z *= scaleRear;
		rimAnchor.localScale = locScale;
		tire.Setup(param.tireWidth.value * scaleRear, param.xyScale, param.tireDiemeter.value , param.stretching);

		rimAnchor.transform.localEulerAngles = new Vector3(0,-90,0);
		tire.transform.localEulerAngles = new Vector3(0,-90,0);
	}

	public void SetupCollider(VPWheelCollider collider  , Transform gfx)
	{
		collider.transform.localPosition = this.transform.localPosition - Vector3.up * 0.025f;
		collider.radius = susspensionGeometry.parametrs.radius;
		collider.wheelTransform = gfx;
	}
}
