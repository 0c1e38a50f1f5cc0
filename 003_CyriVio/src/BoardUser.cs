using System;
using UnityEngine;

/// <summary>
/// A user on the game server's boards. The server sends one user to a line:
/// Id|FBId|Name|Score|Country|PictureUrl. The name is taken from the middle, so it may hold '|'.
/// </summary>
public class BoardUser
{
    public int Id;
    public string FBId;
    public string Name;
    public int Score;
    public string Country;
    /// <summary>
    /// null when the user has no picture.
    /// </summary>
    public string PictureUrl;
    public Texture2D Picture;
    public Sprite Sprite;

    /// <summary>
    /// null for an empty or malformed line (fewer than six fields, or a non-numeric id or score).
    /// </summary>
    public static BoardUser Parse(string line)
    {
        if (string.IsNullOrEmpty(line))
            return null;
        string[] fields = line.Trim().Split('|');
        int id, score;
        if (fields.Length < 6 || !int.TryParse(fields[0], out id) || !int.TryParse(fields[fields.Length - 3], out score))
            return null;
        string pictureUrl = fields[fields.Length - 1];
        return new BoardUser
        {
            Id = id,
            FBId = fields[1],
            Name = string.Join("|", fields, 2, fields.Length - 5),
            Score = score,
            Country = fields[fields.Length - 2],
            PictureUrl = pictureUrl.Length > 0 ? pictureUrl : null
        };
    }

    /// <summary>
    /// Downloads PictureUrl into Picture and Sprite; the callback tells whether it worked.
    /// </summary>
    public void DownloadPicture(Action<bool> callback)
    {
        if (PictureUrl == null)
        {
            callback(false);
            return;
        }
        SingletonBehaviour<PHPBinding>.instance.DownloadPicture(PictureUrl, (value) => { }, (success, texture) =>
        {
            success = success && texture != null;
            if (success)
            {
                Picture = texture;
                Sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100);
            }
            callback(success);
        });
    }
}
