/*
 * Stores tyre, rim, camber and height parameters, the per-car limits they are fitted to, and the
 * maths for a wheel's contact point and the body's parking height. Each ScalableParametr is saved
 * and loaded with the same path. Reading radius first runs AutoCorrectSizes against
 * lastUsedProperties when it is set, so a getter can change the rim and tyre values and their
 * ranges.
 */
using UnityEngine;
using System;

[Serializable]
public class SusspensionGeometryParametrs
{
    /// <summary>
    /// A 17-inch rim diameter in metres: 17 × 0.0254 = 0.4318.
    /// </summary>
    public const float r17Dimeter = 0.4318f;
    public SusspensionGeometryProperties lastUsedProperties;
    
    public ScalableParametr tireWidth = new ScalableParametr("tireWidth", 0.2f, 0.4f, 0.7f);
    public ScalableParametr tireDiemeter = new ScalableParametr("tireDiemeter", 0.4f, 0.8f, 0.52f);
    public ScalableParametr rimDiemeter = new ScalableParametr("rimDiemeter", -5, 5, 0.2f);
    public ScalableParametr negativeCamber = new ScalableParametr("negativeCamber", 0, 20, 0f);
    public ScalableParametr negativeCamberBalance = new ScalableParametr("negativeCamberBalance", -1, 1, 0);
    public ScalableParametr susspensionHeight = new ScalableParametr("susspensionHeight", 0, 0.05f, 0);

    public bool stretching = true;

    public void Save(string path)
    {
        tireWidth.Save(path);
        tireDiemeter.Save(path);
        rimDiemeter.Save(path);
        negativeCamber.Save(path);
        negativeCamberBalance.Save(path);
        susspensionHeight.Save(path);


    }

    public void Load(string path)
    {
        tireWidth.Load(path);
        tireDiemeter.Load(path);
        rimDiemeter.Load(path);
        negativeCamber.Load(path);
        negativeCamberBalance.Load(path);
        susspensionHeight.Load(path);

    }

    /// <summary>
    /// The rim value is truncated before dividing: 0.2 gives 1, and -5 gives 1 - 5/17, about 0.706.
    /// </summary>
    public float xyScale
    {
        get
        {
            return 1 + ((int)rimDiemeter.value) / 17f;
        }
    }

    public float diemeter
    {
        get
        {
            return radius * 2;
        }
    }

    public float radius
    {
        get
        {
            if (lastUsedProperties != null)
            {
                AutoCorrectSizes(lastUsedProperties);
            }
            return tireDiemeter.value / 2;
        }
    }

    /// <summary>
    /// With xyScale 1 this is 0.4318 + 0.05 = 0.4818.
    /// </summary>
    public float tireMinDiemeterOnRim
    {
        get
        {
            return xyScale * r17Dimeter + 0.05f;
        }
    }

    /// <summary>
    /// A positive balance scales the rear camber down and a negative one the front: balance 0.25
    /// gives rear 0.75 and front 1, and balance -1 gives front 0.
    /// </summary>
    public float balancedCamberScalar(bool rear)
    {
        float targetScalar = 0;
        if(rear)
        {
            if(negativeCamberBalance.value<=0)
            {
                targetScalar = 1;
            }
            else
            {
                targetScalar = 1 - negativeCamberBalance.value;
            }
        }
        else
        {
            if (negativeCamberBalance.value >= 0)
            {
                targetScalar = 1;
            }
            else
            {
                targetScalar = 1 + negativeCamberBalance.value;
            }
        }

        return targetScalar;
    }


    /// <summary>
    /// Fits the tyre diameter range to the car's wheelDiemeterRange, steps the rim down while the
    /// tyre is below the minimum for the rim, raises the tyre minimum to that value, then steps the
    /// rim up while the tyre exceeds 1.35 times that minimum. With tyre 0.52 and rim 0, the minimum
    /// is 0.4818 and 0.52 &lt; 0.65, so nothing changes.
    /// </summary>
    public void AutoCorrectSizes(SusspensionGeometryProperties properties)
    {
        tireDiemeter.ChangeRange(properties.wheelDiemeterRange);
        


        while (tireDiemeter.value < tireMinDiemeterOnRim && (int)rimDiemeter.value > -5)
        {
            rimDiemeter.ChangeValue(-1);
        }
        if (tireMinDiemeterOnRim > tireDiemeter.min)
        {
            tireDiemeter.min = tireMinDiemeterOnRim;
        }

        while (tireDiemeter.value > tireMinDiemeterOnRim * 1.35f && (int)rimDiemeter.value < 10)
        {
            rimDiemeter.ChangeValue(1);
        }
    }


}
[Serializable]
public class SusspensionGeometryProperties
{
    public const float constOffset = 0.1f;

    [Range(-0.15f, 0.15f)]
    [Space(15)]
    public float heightOffset = 0;
    [Range(0.5f, 1f)]
    public float frontAxisWidth = 0.788f;
    [Range(0.5f, 1f)]
    public float rearAxisWidth = 0.765f;

    [Range(1f, 2f)]
    public float frontAxisZPosition = 1.35f;

    [Range(1f, 2f)]
    public float rearAxisZPosition = 1.35f;

    [Space(15)]
    [MinMaxRange(0.45f, 0.7f)]
    public MinMaxRange wheelDiemeterRange = new MinMaxRange() { rangeStart = 0.45f, rangeEnd = 0.7f };
    [Space(15)]
    [MinMaxRange(0, 30f)]
    public MinMaxRange negativeCamberRange = new MinMaxRange() { rangeEnd = 30f };

    public float minHeight = -0.065f;
    
    public float MaxFrontAxisWidth(SusspensionGeometryParametrs parametrs)
    {
        return 1000f;

    }

    public float MaxRearAxisWidth(SusspensionGeometryParametrs parametrs)
    {

        return 1000f;
    }

    public Vector2 ContactPoint(SusspensionGeometryParametrs parametrs,bool rear)
    {
        // Starts from the outer edge of the tyre, at half its width and its radius, and rotates it
        // by the balanced camber angle converted from degrees to radians.
        Vector2 contactPoint = new Vector2(parametrs.tireWidth.value / 2, parametrs.radius);
        float unrotatedX = contactPoint.x;
        float angle = parametrs.balancedCamberScalar(rear) *Mathf.PI * parametrs.negativeCamber.value / 180;
        
        contactPoint.x = Mathf.Cos(angle) * contactPoint.x - Mathf.Sin(angle) * contactPoint.y;
        contactPoint.y = Mathf.Sin(angle) * unrotatedX+Mathf.Cos(angle)*contactPoint.y;


        // With zero camber, y becomes 1.5r - 0.5r = r and x becomes 0.8 × 0 = 0.
        contactPoint.y = 1.5f * parametrs.radius - contactPoint.y * 0.5f;
        contactPoint.x = 0.8f * (parametrs.tireWidth.value / 2 - contactPoint.x);
        return contactPoint;
            
    }

    public float ParkingHeight(SusspensionGeometryParametrs parametrs)
    {
        // With default values and tyre 0.52 this gives 0.52 - 0.5924 - 0.015 = -0.0874, which the
        // next line raises to minHeight -0.065. A camber of 10 with balance 0 lowers the body by a
        // further 10 / 2000 = 0.005.
        float height = heightOffset + parametrs.susspensionHeight.value + parametrs.diemeter  - 0.5924f - (parametrs.stretching? 0.015f :0f) - (1-Mathf.Abs(parametrs.negativeCamberBalance.value)/2)*parametrs.negativeCamber.value/2000;

        height = height < minHeight ? minHeight : height;
       
        return height;

    }

   
}
