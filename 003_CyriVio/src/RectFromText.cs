/*
 * Resizes its RectTransform each frame to the Text's preferred size on each enabled axis,
 * multiplied by xScale or yScale and divided by the local scale.
 */
using UnityEngine.UI;
using UnityEngine;

[ExecuteInEditMode]
public class RectFromText : MonoBehaviour {
    RectTransform rectTransform;
    public Text text;

    Vector2 goalSizeDelta;
    Vector2 sizeDelta;

    public float xScale = 1;
    public float yScale = 1;
    public bool useX = true;
    public bool useY = true;


    void Recalculate()
    {
        sizeDelta = rectTransform.sizeDelta;
        Vector2 givenSizeDelta = new Vector2(text.preferredWidth * xScale, text.preferredHeight * yScale);

        goalSizeDelta = sizeDelta;
        if (useX)
        {
            goalSizeDelta.x = givenSizeDelta.x;
        }
        if (useY)
        {
            goalSizeDelta.y = givenSizeDelta.y;
        }
        // Dividing by the local scale keeps the on-screen size: a preferred width of 200 at a
        // local scale of 2 gives 100.
        goalSizeDelta.y /= rectTransform.localScale.y;
        goalSizeDelta.x /= rectTransform.localScale.x;
    }

    void Awake()
    {
        // When no Text is assigned, it uses the one on the same object.
        text = text == null ? GetComponent<Text>() : text;
        rectTransform = GetComponent<RectTransform>();

    }

    void Start () {
        Refresh();
        
	}

    void Refresh()
    {
        Recalculate();
        // The size is written only when it differs, to avoid redundant layout updates.
        if (sizeDelta != goalSizeDelta)
        {
            rectTransform.sizeDelta = goalSizeDelta;
        }
    }
    void Update () {
        Refresh();

    }
}
