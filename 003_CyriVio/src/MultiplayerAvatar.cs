/*
 * Shows one player's name, avatar, flag and best score. The setters put in defaults when given
 * empty input: sprites from GlobalAssets for a null avatar or flag, and "Noname" for a null or
 * empty name.
 */
using UnityEngine.UI;
using UnityEngine;

public class MultiplayerAvatar : GUIPanel
{
    [Header("Components")]
    public Text playerNameText;
    public Image avatarImage;
    public Image flagImage;
    public Text bestScoreText;

    public Sprite avatar
    {
        // Returns the sprite currently shown, which may be the default avatar.
        get
        {
            return avatarImage.sprite;
        }
        set
        {
            if(value == null)
            {
                avatarImage.sprite = GlobalAssets.instance.defaultAvatar;
            }
            else
            {
                avatarImage.sprite = value;
            }
        }
    }

    public Sprite flag
    {
        set
        {
            if(value == null)
            {
                flagImage.sprite = GlobalAssets.instance.defaultFlag;
            }
            else
            {
                flagImage.sprite = value;
            }
        }
    }

    public string playerName
    {
        set
        {
            if(string.IsNullOrEmpty(value))
            {
                playerNameText.text = "Noname";
            }
            else
            {
                playerNameText.text = value;
            }
        }
    }

    public int bestScore
    {
        set
        {
            bestScoreText.text = value.ToString();
        }
    }
}
