/*
 * Extends ScrollRect so that, after release, the content glides until the option nearest this
 * scroll rect's position lines up. Start records every child of content, OrganizeElements keeps
 * the active ones in order, and the gap between the first two gives the interval. countDist runs
 * at start and on each drag to find the nearest option. Update lerps the content to that option
 * once the pointer is up, provided scrolling was started by a press or by scrollTo.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class ScrollRectSnap : ScrollRect, IPointerDownHandler, IDragHandler, IPointerUpHandler
{

    public Mask Mask;
    Transform[] allOptions;
    Vector3[] allPositions;
    int allOptionsNum;

    public List<int> ListNum;


    RectTransform contentTrans;
    float interval, offset;
    Vector3 origin;

    float[] dist, distRep;
    int rotatorNum, btnCount;
    RectTransform[] rects;
    bool drag, scroll;

    public int CurrOption;
    float min;

    Color c = new Color(1f, 1f, 1f, 1f);

    Vector2 pos;
    Vector2 newPos;

    protected override void Awake()
    {
        base.Awake();
    }
    protected override void Start()
    {
        base.Start();


        contentTrans = content.GetComponent<RectTransform>();


        allOptionsNum = content.childCount;
        allOptions = new Transform[allOptionsNum];
        allPositions = new Vector3[allOptionsNum];
        for (int i = 0; i < allOptionsNum; i++)
        {
            allOptions[i] = content.GetChild(i);
            allPositions[i] = allOptions[i].position;
        }


        OrganizeElements();

        // Measuring the interval needs at least two active options; a single option has none.
        if (rects.Length > 0)
        {
            // interval is the x gap between the first two active options. countDist multiplies it
            // by the option count to get its starting nearest distance.
            interval = rects.Length > 1 ? Mathf.Abs(rects[0].position.x - rects[1].position.x) : 0f;
            offset = rects[0].anchoredPosition.x;
            origin = ((RectTransform)transform).position;
        }

        countDist();
    }
    public void OrganizeElements()
    {
        btnCount = 0;
        for (int j = 0; j < allOptionsNum; j++)
        {
            if (allOptions[j].gameObject.activeSelf)
            {
                btnCount++;

            }
        }
        rects = new RectTransform[btnCount];
        dist = new float[btnCount];
        distRep = new float[btnCount];

        int h = 0;
        for (int j = 0; j < allOptionsNum; j++)
        {

            if (allOptions[j].gameObject.activeSelf)
            {
                // j - h packs the active options into rects in child order, where h counts the
                // inactive children skipped so far. With children A, B (inactive) and C, C lands
                // at index 1.
                rects[j - h] = allOptions[j].GetComponent<RectTransform>();
            }
            else
            { h++; }
        }
    }
    public void countDist()
    {
        // If no option is closer than this starting value, CurrOption stays 0.
        min = interval * btnCount;
        CurrOption = 0;
        for (int i = 0; i < btnCount; i++)
        {
            distRep[i] = origin.x - rects[i].position.x;
            dist[i] = Mathf.Abs(distRep[i]);



            if (dist[i] < min)
            {
                min = dist[i];
                CurrOption = i;
            }

        }
    }

    void Update()
    {
        if (!drag && scroll)
        {
            // Moving content to offset minus the option's anchored x lines that option up where
            // the first option sits when content is at 0.
            LerpAnchoredPos(-rects[CurrOption].anchoredPosition.x + offset);
        }

    }


    void LerpAnchoredPos(float pos)
    {

        if (pos != contentTrans.anchoredPosition.x)
        {
            newPos.y = contentTrans.anchoredPosition.y;
            newPos.x = Mathf.Lerp(contentTrans.anchoredPosition.x, pos, Time.deltaTime * 10);
            // Within 0.1 it snaps to the exact value, so the equality check above becomes true and
            // scroll ends on the next frame.
            if (Mathf.Abs(newPos.x - pos) < .1f)
            {
                newPos.x = pos;
            }
            contentTrans.anchoredPosition = newPos;
        }
        else
        {
            scroll = false; 
        }

    }
    public void scrollTo(int _order)
    {
        scroll = true;
        // ListNum maps an order value to an option index. An order that is not in the list gives
        // -1.
        CurrOption = ListNum.IndexOf(_order);
        c.a = 1f;
    }
    public void OnPointerDown(PointerEventData eventData)
    {

        drag = true;
        // Setting scroll on press lets Update snap as soon as the pointer lifts.
        scroll = true;
        c.a = 0f;


        for (int i = 0; i < btnCount; i++)
        {
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    { drag = false; }

    public override void OnDrag(PointerEventData eventData)
    {
        base.OnDrag(eventData);


        countDist();
    }
    IEnumerator fadeOut(float time)
    {
        yield return new WaitForSeconds(time);
        if (!drag)
        {
            
                Mask.enabled = true;
        }

    }

}
