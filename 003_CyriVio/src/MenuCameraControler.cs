/*
 * Slides the main and world UI cameras sideways by changing their viewport x, easing toward a
 * target set by Offset, and hides both by shrinking their viewport to zero size.
 */
using UnityEngine;
using DG.Tweening;

public class MenuCameraControler : SingletonBehaviour<MenuCameraControler>
{
    float xoffset;
    float xoffsetTarget;
    public AnimationCurve animationCurve= AnimationCurve.EaseInOut(0,0,1,1);

    public Camera worldUiCamera;
    bool cameraOn = true;
    float delay;
    float speed=1;



    /// <summary>
    /// With instant, the offset snaps at once; otherwise the slide starts only after delay seconds
    /// of unscaled time have passed.
    /// </summary>
    public void Offset(float xoffsetTarget, bool instant, float delay=0.0f,float speed=1)
    {
        this.delay = delay;
        this.xoffsetTarget = xoffsetTarget;
        if (instant)
            xoffset= xoffsetTarget;

        this.speed = speed;
    }


    void Update()
    {
        // Unscaled time keeps the delay and the slide running while Time.timeScale is 0.
        if (delay > 0)
            delay -= Time.unscaledDeltaTime;
        else
        {
            // Lerp closes a share of the gap each frame, then MoveTowards adds a fixed minimum
            // step so the offset reaches the target instead of only nearing it; at speed 1 and
            // 0.02 s frames, that is 6% of the gap plus 0.01.
            xoffset = Mathf.Lerp(xoffset, xoffsetTarget, Time.unscaledDeltaTime * speed*3);
            xoffset = Mathf.MoveTowards(xoffset, xoffsetTarget, Time.unscaledDeltaTime * speed/2);
        }

        UpdateCamera();
    }

    void UpdateCamera()
    {

        Rect newMainCameraRect = Camera.main.rect;
        newMainCameraRect.x = xoffset;

        Vector2 cameraScale;
        if (cameraOn)
            cameraScale = Vector2.one;
        else
            cameraScale = Vector2.zero;
        newMainCameraRect.size = cameraScale;

        Camera.main.rect = newMainCameraRect;

        // The world UI camera takes the same rect, so both views move and hide together.
        worldUiCamera.rect = newMainCameraRect;
    }

    public void TurnOnCamera()
    {
        cameraOn = true;
        Camera.main.GetComponent<CameraFlowController>().enabled = true;
        UpdateCamera();
    }

    public void TurnOffCamera()
    {
        cameraOn = false;

        Camera.main.GetComponent<CameraFlowController>().enabled = false;
        UpdateCamera();

    }

}
