using UnityEngine;

/// <summary>
/// A tyre mesh modelled one unit wide and one unit across: Setup scales it to the width and
/// diameter of the stance settings. xyScale is the rim's scale, which the tyre's inner edge follows.
/// </summary>
public class Tire : MonoBehaviour
{
    public float width;
    public float xyScale = 1;
    public float diameter;
    public bool stretching;

    public void Setup(float width, float xyScale, float diameter, bool stretching)
    {
        this.width = width;
        this.xyScale = xyScale;
        this.diameter = diameter;
        this.stretching = stretching;
        transform.localScale = new Vector3(diameter, diameter, width);
    }
}
