/*
 * Tints a Text and an Image on the same object between two colors by eased progress. Each update
 * copies the component's current alpha into both endpoints, so only RGB changes and alpha is left
 * as it is. Initialize does nothing, and the colors come only from the serialized fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class GTweenColor : GTween
{
    public Color from=Color.white;
    Text text;
    public Color to=Color.white;
    Image image;

    protected override void OnAnimationTimeChange()
    {
        if (text == null && image == null)
        {
            text = GetComponent<Text>();
            image = GetComponent<Image>();
        }
        if (text)
        {
            var c =text.color;
            to.a = from.a = c.a;
            c = Color.Lerp(from, to, effectiveAnimationTime);
            text.color=c;
        }
        if (image)
        {
            var c = image.color;
            to.a = from.a=c.a;
            c = Color.Lerp(from, to, effectiveAnimationTime);
            image.color = c;
        }
    }

    protected override void Initialize()
    {
        
    }

    public override void ForceInitialize()
    {
        base.ForceInitialize();
    }
}
