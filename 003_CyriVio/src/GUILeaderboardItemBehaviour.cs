/*
 * Renders one leaderboard row from a BoardUser: name, grouped score, rank, flag and avatar, with
 * the avatar filled in later when a picture must be downloaded.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUILeaderboardItemBehaviour : MonoBehaviour
{
    private BoardUser m_user;

    [SerializeField]
    private Image m_userIcon;

    [SerializeField]
    private Image m_flag;

    [SerializeField]
    private Text m_username;

    [SerializeField]
    private Text m_score;

    [SerializeField]
    private Text m_position;

    private int m_index;
    /// <summary>
    /// Skips the refresh when the row already shows a user with the same Id, unless forceUpdate is
    /// set; rank and score then stay as they were.
    /// </summary>
    public void Init(BoardUser user, int index, bool forceUpdate = false)
    {
        if(m_user == null || m_user.Id != user.Id || forceUpdate)
        {
            m_user = user;
            m_index = index;
            UpdateVisuals();
        }
    }
    void UpdateVisuals()
    {
        m_username.text = m_user.Name;
        m_score.text = string.Format("{0:n0}", m_user.Score);
        m_position.text = m_index.ToString();

        // The default avatar is set first so a reused row does not keep the previous user's
        // picture while a download is pending.
        m_userIcon.overrideSprite = SingletonBehaviour<GlobalAssets>.instance.defaultAvatar;
        m_flag.overrideSprite = SingletonBehaviour<GlobalAssets>.instance.GetFlag(m_user.Country);
        if(m_user.Sprite != null)
        {
            m_userIcon.overrideSprite = m_user.Sprite;
        }
        else if(m_user.PictureUrl != null)
        {
            m_user.DownloadPicture(OnPictureDownloaded);
        }
    }
    void OnPictureDownloaded(bool success)
    {
        if(success)
        {
            m_userIcon.overrideSprite = m_user.Sprite;
        }
    }
}
