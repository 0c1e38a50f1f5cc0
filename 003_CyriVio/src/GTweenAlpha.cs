/*
 * Fades the alpha of any CanvasGroup, Text, Image, RawImage or SpriteRenderer on the same object,
 * lerping from `from` to `to` by the eased progress. With useOnlyCanvas set, only the CanvasGroup
 * fades. A Button on the object is non-interactable exactly while the alpha is 0.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GTweenAlpha : GTween
{
    [Range(0f, 1f)]
    public float from;
    [Range(0f, 1f)]
    public float to = 1f;
    public bool useOnlyCanvas;
    Text text;
    Image image;
    CanvasGroup canvas;
    SpriteRenderer sprite;
    RawImage rawImage;
    float alphaVal;
    Button btn;
    void Awake()
    {
        btn = GetComponent<Button>();
        canvas = GetComponent<CanvasGroup>();
    }

    protected override void OnAnimationTimeChange()
    {
        // Components are looked up lazily when none is cached, so the fade works even if neither
        // Initialize nor ForceInitialize has filled them.
        if (text == null && image == null && sprite == null && rawImage == null && transform != null)
        {
            text = GetComponent<Text>();
            image = GetComponent<Image>();
            sprite = GetComponent<SpriteRenderer>();
            rawImage = GetComponent<RawImage>();
            canvas = GetComponent<CanvasGroup>();
        }

        alphaVal = Mathf.Lerp(from, to, effectiveAnimationTime);
        if (btn && !useOnlyCanvas)
        {
            // Only an exact 0 disables the button. Example: fading 0 to 1, the button is off at
            // progress 0 and enabled again at any positive alpha.
            if (alphaVal == 0)
                btn.interactable = false;
            else
                btn.interactable = true;
        }

        if (canvas)
        {
            canvas.alpha = alphaVal;
        }

        if (text && !useOnlyCanvas)
        {
            var c = text.color;
            c.a = alphaVal;
            text.color = c;
        }
        if (rawImage && !useOnlyCanvas)
        {
            var c = rawImage.color;
            c.a = alphaVal;
            rawImage.color = c;
        }

        if (sprite && !useOnlyCanvas)
        {
            var c = sprite.color;
            c.a = alphaVal;
            sprite.color = c;
        }

        if (image && !useOnlyCanvas)
        {
            var c = image.color;
            c.a = alphaVal;
            image.color = c;
        }

    }

    /// <summary>
    /// Takes the current alpha as the target `to`. When several components are present, later
    /// checks overwrite earlier ones, so the last one found sets `to`: Image before SpriteRenderer,
    /// RawImage, Text and CanvasGroup. The assignments inside the conditions also cache each
    /// component.
    /// </summary>
    protected override void Initialize()
    {
        if (canvas = GetComponent<CanvasGroup>())
        {
            to = canvas.alpha;
        }
        if (text = GetComponent<Text>())
        {
            var c = text.color;
            to = c.a;
        }
        if (rawImage = GetComponent<RawImage>())
        {
            var c = rawImage.color;
            to = c.a;
        }

        if (sprite = GetComponent<SpriteRenderer>())
        {
            var c = sprite.color;
            to = c.a;
        }
        if (image = GetComponent<Image>())
        {
            var c = image.color;
            to = c.a;
        }

    }
    /// <summary>
    /// Caches the components without changing `to`.
    /// </summary>
    public override void ForceInitialize()
    {
        base.ForceInitialize();
        canvas = GetComponent<CanvasGroup>();
        text = GetComponent<Text>();
        rawImage = GetComponent<RawImage>();
        sprite = GetComponent<SpriteRenderer>();
        image = GetComponent<Image>();


    }

}
