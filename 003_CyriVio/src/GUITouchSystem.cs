/*
 * Turns touch input on this panel into orbit and zoom of the garage camera dolly. The pointer
 * handlers track up to two pointers. With one pointer, dragging sets direction from the finger's
 * movement. With two, a pinch sets zoom from the change in their spacing. Each frame, Update moves
 * the camera along its forward axis by zoom, slowing near the zoom limits. It then rotates the
 * camera around the dolly target by direction, within a minimum height and a maximum pitch. After
 * release both values ease toward zero.
 */
using System.Collections;
using GamePlay;

using UnityEngine;
using UnityEngine.EventSystems;

public class GUITouchSystem : GUIPanelSingleton<GUITouchSystem>, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    public CameraDolly touchCamera;
    public float minZoom = 5f, maxZoom = 8f, minPos = 0.1f, maxAngle = 37f;
    /// <summary>
    /// These are the limits moved one unit inward. Between them and the real limits, motion is
    /// scaled down so that it slows before it stops.
    /// </summary>
    private float minZoom_, maxZoom_, minPos_, maxAngle_;

    PointerEventData[] pointerData = new PointerEventData[2];
    bool upDirection;
    int pointerCount = 0;
    float lerp = 2f;
    public bool pressed, pinch;
    // Set by a pinch's drag, so a pinch held still stops zooming.
    bool pinchMoved;
    [HideInInspector]
    public Vector2 direction;
    Vector2 origin;
    public float minDiff = 10f;

    [HideInInspector]
    public float zoom;
    float lastzoom, currMag;
    float magnit, diff;
    Vector3 diffV3;
    Vector2 absDirection;


    public override void Awake()
    {
        base.Awake();
        instance = this;

        touchCamera = CameraDollyController.instance.GarageCamera;

        minPos_ = minPos + 1f;
        maxAngle_ = maxAngle - 1f;
        minZoom_ = minZoom + 1f;
        maxZoom_ = maxZoom - 1f;

    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (pointerCount == 0)
        {
            pointerCount = 1;
            pointerData[0] = eventData;
            origin = pointerData[0].position;
            pressed = true;
        }
        else if (pointerCount ==1)
        {
            pointerCount = 2;
            pointerData[1] = eventData;
            pressed = false;
           
            pinch = true;
            // This is the starting spacing of the two fingers, so the first pinch drag yields only
            // the change from here.
            lastzoom = (pointerData[0].position - pointerData[1].position).magnitude;


        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // A pointer that is not tracked (a third finger) changes nothing.
        if (pointerCount > 0 && eventData.pointerId != pointerData[0].pointerId && (pointerCount == 1 || eventData.pointerId != pointerData[1].pointerId))
            return;
        if (pointerCount == 2)
        {
            if (eventData.pointerId == pointerData[0].pointerId)
            {
              
                // The remaining finger moves to slot 0, since dragging and origin read only slot
                // 0.
                pointerData[0] = pointerData[1];
            }
            origin = pointerData[0].position;
            // breakZoom ends the pinch at once. After 0.1 s it resumes dragging only if exactly
            // one pointer remains, and it clears direction when it does.
            StartCoroutine(breakZoom());
            pointerCount = 1;
        }
        else
        {
            pressed = false;
            pointerCount = 0;
        }
    }
    public void OnDrag(PointerEventData eventData)
    {

        if(pinch)
        {
            
            currMag = (pointerData[0].position - pointerData[1].position).magnitude;
            // This is the spacing change per drag event. Fingers moving from 200 to 230 apart give
            // a zoom of 30, which moves the camera forward.
            zoom = currMag - lastzoom;
            lastzoom = currMag;
            pinchMoved = true;
        }


        if (pressed)

        {
           
                // direction is the reverse of the finger's movement since the last drag event.
                direction = (origin - pointerData[0].position);
                origin = pointerData[0].position;
        }
    }

    IEnumerator breakZoom()
    {
        pinch = false;
        yield return new WaitForSeconds(0.1f);
        if (pointerCount == 1)
        {

            pressed = true;
            direction = Vector2.zero;
        }
        else if (pointerCount == 0 || pointerCount > 1)
            pressed = false;


    }
    void Update()
    {
        // While both fingers rest, the last spacing change is not applied again.
        if (pinch && !pinchMoved)
            zoom = 0;
        pinchMoved = false;

        diff = zoom < 0 ? -zoom : zoom;
        if (diff>0.1f)
        {
            magnit = (touchCamera.transform.position - touchCamera.cameraDollProperties.target).magnitude;
            // At the hard limits, zoom is zeroed in the direction that would pass them: inward
            // below minZoom, outward beyond maxZoom.
            if( (zoom > 0 && magnit < minZoom ) || ( zoom<0 && magnit > maxZoom))
            {
                zoom = 0;
            }
           

            if(!pinch)
                zoom = Mathf.Lerp(zoom, 0, Time.deltaTime * lerp);
            else
            {
                if(zoom>0 && magnit <minZoom_)
                {
                    // Near the inner limit, zoom is scaled by the distance minus minZoom. With
                    // minZoom 5 and a distance of 5.5, zoom is halved.
                    zoom *=  (minZoom_-minZoom) - (minZoom_ - magnit);
                }
                else if( zoom<0 && magnit > maxZoom_)
                {
                    // Likewise, zoom is scaled by maxZoom minus the distance. With maxZoom 8 and a
                    // distance of 7.5, zoom is halved.
                    zoom *=  (maxZoom-maxZoom_) - (magnit - maxZoom_);
                }

            }

                
            touchCamera.transform.position += touchCamera.transform.forward* zoom * 0.4f *Time.deltaTime;
        }
        

        if (!pinch)
        {
            
        direction.y = direction.y < -100 ? -100 : direction.y > 100 ? 100 : direction.y;
        absDirection.x = direction.x < 0 ? -direction.x : direction.x;
        // After the negation on the next line, upDirection is true when direction.y is zero or
        // positive.
        absDirection.y = ( upDirection = direction.y < 0) ?  -direction.y : direction.y;
            upDirection = !upDirection;
            if (absDirection.x > 0.1f || absDirection.y > 0.1f)
                {
            // Below minPos while pushing down, the camera is lifted to minPos, re-aimed at the
            // target, and its vertical motion is stopped.
            if (touchCamera.transform.position.y < minPos && !upDirection)
            {
                diffV3 = touchCamera.transform.position;
                diffV3.y = minPos;
                        touchCamera.transform.position = diffV3;
                touchCamera.transform.LookAt(touchCamera.cameraDollProperties.target);
                direction.y = 0;
                        
            }             
            else
            {
                        // Likewise, when the camera is above the target, pitched past maxAngle and
                        // pushing up, the pitch is set back to maxAngle.
                        if (touchCamera.transform.eulerAngles.x > maxAngle && touchCamera.transform.position.y > touchCamera.cameraDollProperties.target.y && upDirection)
                        {
                                diffV3 = touchCamera.transform.eulerAngles;
                                diffV3.x = maxAngle;
                                touchCamera.transform.eulerAngles = diffV3;
                            touchCamera.transform.LookAt(touchCamera.cameraDollProperties.target);
                                direction.y = 0;
                        }
                        else
                        {
                            if (touchCamera.transform.position.y < minPos_ && !upDirection)
                            {
                                // Between minPos and minPos_, vertical motion is scaled by the
                                // height above minPos, so it eases to zero at the floor.
                                direction.y *= touchCamera.transform.position.y - minPos;
                            }
                            else  if (touchCamera.transform.eulerAngles.x > maxAngle_ )
                            {
                                if (touchCamera.transform.position.y > touchCamera.cameraDollProperties.target.y && upDirection)
                                {
                                    // Within a degree of maxAngle, vertical motion is scaled by
                                    // maxAngle minus the pitch.
                                    direction.y *= maxAngle - touchCamera.transform.eulerAngles.x;

                                }
                            }
                        }


                    }


            if (!pressed)
            {
              
                direction = Vector2.Lerp(direction, Vector2.zero, Time.deltaTime * lerp);
                        

            }
            else
            {
                diff = absDirection.x - absDirection.y;
                 diff = diff < 0 ? -diff : diff;
                // When one axis clearly dominates, by more than minDiff, the other axis is cut to
                // 5 percent, so a mostly horizontal drag stays level.
                if (diff > minDiff )
                {
                    if (absDirection.y > absDirection.x)
                    { direction.x *= 0.05f; }
                    else
                    {
                        direction.y *= 0.05f;
                    }
                       
                }
                            
            }

            
            // Vertical drag pitches the camera around its own right axis and horizontal drag yaws
            // it around world up, both about the target.
            touchCamera.transform.RotateAround(touchCamera.cameraDollProperties.target, touchCamera.transform.right, (direction.y * 3) * Time.deltaTime);
            touchCamera.transform.RotateAround(touchCamera.cameraDollProperties.target, Vector3.up, (-direction.x) * Time.deltaTime * 3);
        }
        }
       
    }
}
