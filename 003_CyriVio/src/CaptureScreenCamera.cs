using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// This component enabled scene capture. Setup it on one camera, and camera,
/// which will use for capture, will set in capture mode.
/// </summary>
public class CaptureScreenCamera : SingletonBehaviour<CaptureScreenCamera>
{
    /// <summary>
    /// Is camera start scene capturing.
    /// </summary>
    private bool grab;

    /// <summary>
    /// Texture that will store result.
    /// </summary>
    private Texture2D grabTexture;

    /// <summary>
    /// Action to call after texture grabed.
    /// </summary>
    private Action<Texture2D> onScreenTaken;

    /// <summary>
    /// Camera component.
    /// </summary>
    private Camera _camera;

    /// <summary>
    /// Render texture, used by this.
    /// </summary>
    private RenderTexture rt;

    /// <summary>
    /// Camera Start handled.
    /// </summary>
    void Start()
    {
        rt = new RenderTexture(Screen.width, Screen.height, 24);
        rt.Create();
        
        grabTexture = new Texture2D(Screen.width, Screen.height);
        
        _camera = GetComponent<Camera>();
        // This camera always renders into rt, never to the screen.
        _camera.targetTexture = rt;

    }

    /// <summary>
    /// Start scene capturing.
    /// </summary>
    /// <param name="callback">Action to call after capture.</param>
    public void InitScreenCapture(Action<Texture2D> callback)
    {
        grab = true;
        // A second call before the frame ends replaces the callback, and only the latest callback
        // runs.
        onScreenTaken = callback;
        if (grabTexture.width != Screen.width || grabTexture.height != Screen.height)
        {
            // ReadPixels writes from (0, 0) at rt's size, so grabTexture and rt follow the screen
            // size.
            grabTexture.Resize(Screen.width, Screen.height);
            rt.Release();
            rt.width = Screen.width;
            rt.height = Screen.height;
            rt.Create();
        }

        _camera.transform.position = SingletonBehaviour<CameraDollyController>.instance.GarageCamera.transform.position;
        _camera.transform.rotation = SingletonBehaviour<CameraDollyController>.instance.GarageCamera.transform.rotation;
        // Render() fills rt right away, while the coroutine reads the pixels once the frame has
        // ended.
        StartCoroutine(RenderFrame());
        _camera.Render();
    }

    /// <summary>
    /// Waits end of this frame, than grab viewed scene.
    /// </summary>
    /// <returns></returns>
    private IEnumerator RenderFrame()
    {
        yield return new WaitForEndOfFrame();
        RenderToTexture();
    }

    /// <summary>
    /// Grabs current scene.
    /// </summary>
    private void RenderToTexture()
    {
        // grab is cleared after the read, so extra queued coroutines do nothing.
        if (grab)
        {
            Debug.Log(Screen.width + "-" + Screen.height + "         " + rt.width + "-" + rt.height + "          " +
                      grabTexture.width + "-" + grabTexture.height);
            // ReadPixels reads from the active render texture. It is reset afterwards so later
            // reads target the screen.
            RenderTexture.active = rt;
            grabTexture.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
            RenderTexture.active = null;
            // Apply uploads the read pixels so that the texture shows them.
            grabTexture.Apply();
            grab = false;
            if (onScreenTaken != null)
            {
                // Every capture reuses the same grabTexture, so the next capture overwrites what
                // the callback received.
                onScreenTaken(grabTexture);
                onScreenTaken = null;
            }
        }
    }
}
