using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one of its sprites on the Image of its object, picked by SpriteId.
/// </summary>
public class SpriteSwap : MonoBehaviour
{
    public Sprite[] sprites;

    int spriteId;

    public int SpriteId
    {
        get { return spriteId; }
        set
        {
            spriteId = value;
            Image image = GetComponent<Image>();
            if (image != null && sprites != null && value >= 0 && value < sprites.Length)
                image.sprite = sprites[value];
        }
    }
}
