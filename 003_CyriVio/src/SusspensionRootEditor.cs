using UnityEngine;

/// <summary>
/// Sits on a car's suspension root and names the paint controllers shared by its wheels, which
/// paintable wheel parts find through remoteContainerName.
/// </summary>
public class SusspensionRootEditor : MonoBehaviour
{
    public CCC_Paint Flangers;
    public CCC_Paint Rims;
    public CCC_Paint RimsExtra;
}
