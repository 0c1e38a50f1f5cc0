/*
 * Base for assets that turn a function over a centred, screen-shaped plane into a screen-sized
 * texture, adding a one-step random dither where the function changes. Subclasses supply zFunc for
 * grey output, v3Func for colour, and a code number summarising their settings. texture compares
 * that number with the one stored at the last render and builds a new texture only when they
 * differ or none exists.
 */
using UnityEngine;

public abstract class JitterTexture : ScriptableObject
{
    public bool monochromatic = true;
    protected Texture2D _texture;
    public bool editMode;
    /// <summary>
    /// The code value recorded when the current texture was built.
    /// </summary>
    protected float lastCode;


    /// <summary>
    /// A sum of the subclass's settings; a change to them should change this number so that isDirty
    /// turns true.
    /// </summary>
    protected abstract float code { get; }

    public bool isDirty { get { return lastCode != code; } }

    public Texture2D texture
    {
        get
        {
            if (_texture == null || isDirty)
            {
                // The texture about to be replaced is released first.
                if (_texture != null) DestroyImmediate(_texture);
                if (monochromatic)
                {
                    _texture = RenderTextureMono();
                    lastCode = code;
                }
            }
            // In monochrome mode the block above has just matched lastCode to code, so this is
            // skipped; with monochromatic false, this is where the colour texture gets built.
            if (_texture == null || isDirty)
            {
                _texture = RenderTextureColor();
                lastCode = code;
            }
            return _texture;
        }
    }

    public abstract float zFunc(float x, float y);
    public abstract Vector3 v3Func(float x, float y);

    /// <summary>
    /// Size follows the screen, cut to a sixteenth in edit mode, so 1920 by 1080 becomes 120 by 67.
    /// Both steps are 1/width so pixels stay square: x runs from -0.5 up to 0.5 and y is centred on
    /// zero, about -0.28 to 0.27 for 120 by 67.
    /// </summary>
    public Texture2D RenderTextureMono()
    {
        float x, y;
        int width = Screen.width, height = Screen.height;
        if (editMode)
        {
            width /= 16;
            height /= 16;
        }
        float stepX = 1f / width;
        float stepY = stepX;

        Texture2D tex = new Texture2D(width, height);
        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                x = (i * stepX) - 0.5f; y = (j * stepY) - ((float)height / (2 * width));
                float grad = 0;
                float value = zFunc(x, y);
                // About one pixel in three is dithered: three random offsets within one pixel step
                // are summed as differences from the centre value, and the sign of that sum moves
                // the value by 1/256, downward when the sum is exactly zero.
                if (Random.value > (2f / 3f))
                {
                    for (int ri = 0; ri < 3; ri++)
                    {
                        Vector2 rand = Random.insideUnitCircle;
                        grad += zFunc(x + rand.x * stepX, y + rand.y * stepY) - value;
                    }
                    if (grad > 0)
                        value = value + (1f / 256);
                    else
                        value = value - (1f / 256);
                }
                tex.SetPixel(i, j, new Color(value, value, value, 1f));
            }
        }
        tex.Apply();
        return tex;
    }

    /// <summary>
    /// Same sampling as RenderTextureMono, but each colour channel gets its own one-in-three chance
    /// of a 1/256 nudge.
    /// </summary>
    public Texture2D RenderTextureColor()
    {
        float x, y;
        int width = Screen.width, height = Screen.height;
        if (editMode)
        {
            width /= 16;
            height /= 16;
        }
        float stepX = 1f / width;
        float stepY = stepX;

        Texture2D tex = new Texture2D(width, height);
        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                x = (i * stepX) - 0.5f; y = (j * stepY) - ((float)height / (2 * width));
                Vector3 grad = Vector3.zero;
                Vector3 value = v3Func(x, y);
                if (Random.value > (2f / 3f))
                {
                    for (int ri = 0; ri < 3; ri++)
                    {
                        Vector2 rand = Random.insideUnitCircle;
                        grad += v3Func(x + rand.x * stepX, y + rand.y * stepY) - value;
                    }

                    if (grad.x > 0)
                        value = new Vector3(value.x + (1f / 256), value.y, value.z);
                    else
                        value = new Vector3(value.x - (1f / 256), value.y, value.z);
                }

                // grad is not cleared between channels, so when the x block also ran, this test
                // sees the samples of both blocks summed.
                if (Random.value > (2f / 3f))
                {
                    for (int ri = 0; ri < 3; ri++)
                    {
                        Vector2 rand = Random.insideUnitCircle;
                        grad += v3Func(x + rand.x * stepX, y + rand.y * stepY) - value;
                    }

                    if (grad.y > 0)
                        value = new Vector3(value.x, value.y + (1f / 256), value.z);
                    else
                        value = new Vector3(value.x, value.y - (1f / 256), value.z);
                }

                if (Random.value > (2f / 3f))
                {
                    for (int ri = 0; ri < 3; ri++)
                    {
                        Vector2 rand = Random.insideUnitCircle;
                        grad += v3Func(x + rand.x * stepX, y + rand.y * stepY) - value;
                    }

                    if (grad.z > 0)
                        value = new Vector3(value.x, value.y, value.z + (1f / 256));
                    else
                        value = new Vector3(value.x, value.y, value.z - (1f / 256));
                }
                tex.SetPixel(i, j, new Color(value.x, value.y, value.z, 1f));
            }
        }
        tex.Apply();
        return tex;
    }
}
