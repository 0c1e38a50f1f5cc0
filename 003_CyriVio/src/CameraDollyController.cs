using UnityEngine;

/// <summary>
/// Holds the menu's camera dollies and attaches the main camera's CameraFlowController to one.
/// </summary>
public class CameraDollyController : SingletonBehaviour<CameraDollyController>
{
    public CameraDolly GarageCamera;
    public CameraDolly OnCarCamera;
    /// <summary>
    /// The main menu's views of the car.
    /// </summary>
    public CameraDolly[] startCameras;

    CameraFlowController flow
    {
        get
        {
            var camera = Camera.main;
            var result = camera != null ? camera.GetComponent<CameraFlowController>() : null;
            return result != null ? result : SingletonBehaviour<CameraFlowController>.instance;
        }
    }

    /// <summary>
    /// The camera moves to dolly over time seconds (a negative time takes the default).
    /// </summary>
    public void Attach(CameraDolly dolly, float time)
    {
        var f = flow;
        if (f != null && dolly != null)
            f.AtachNew(dolly, time);
    }

    /// <summary>
    /// Moves to start camera id, or to a random one when id is negative; the garage camera when
    /// there are none.
    /// </summary>
    public void AttachStart(int id)
    {
        if (startCameras == null || startCameras.Length == 0)
        {
            Attach(GarageCamera, -1);
            return;
        }
        if (id < 0)
            id = Random.Range(0, startCameras.Length);
        Attach(startCameras[IntUtilities.Normalize(id, startCameras.Length)], -1);
    }
}
