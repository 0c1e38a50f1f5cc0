/*
 * Displays one friend row in the gift list and lets the player toggle it selected. The row shows
 * the friend's name, score, country flag and picture. GUIFriends creates the rows, calls Init with
 * a BoardUser, and reads m_isSelected and GetFriendId when sending gifts. After a send it calls
 * UpdateVisualsAfterRequest, which clears the selection and shows the already-requested marker
 * while FacebookSocialUtil.CanSendRequest refuses this friend.
 */
using UnityEngine;
using UnityEngine.UI;

internal class GUIFriendItemBehaviour : MonoBehaviour
{

    public bool m_isSelected { get; private set; }

    BoardUser m_user;

    [SerializeField]
    Sprite m_defaultSprite;

    [SerializeField]
    Image m_userIcon;

    [SerializeField]
    Text m_username;

    [SerializeField]
    Text m_score;

    [SerializeField]
    Image m_flag;

    [SerializeField]
    Button m_button;

    [SerializeField]
    Image m_background;

    [SerializeField]
    Color m_baseColor;

    [SerializeField]
    Color m_selectColor;

    [SerializeField]
    GameObject m_alreadyRequested;

    void Awake()
    {
        m_button.onClick.AddListener(OnClick);
        m_isSelected = false;
    }

    public void Init(BoardUser user, bool forceUpdate = false)
    {
        // GUIFriends calls Init on every page redraw. A row that keeps the same user id therefore
        // keeps its selection and picture. Pass forceUpdate to redraw anyway.
        if(m_user == null || m_user.Id != user.Id || forceUpdate)
        {
            m_user = user;
            UpdateVisuals();
            UpdateVisualsAfterRequest();
        }       
    }

    public string GetFriendId()
    {
        return m_user.FBId;
    }

    void UpdateVisuals()
    {
        m_username.text = m_user.Name;
        // The n0 format adds group separators and drops decimals, so 1234567 becomes "1,234,567"
        // under an English culture.
        m_score.text = string.Format("{0:n0}", m_user.Score);
        // The default icon is set first so that a reused row never shows the previous user's
        // picture while a download is pending.
        m_userIcon.overrideSprite = m_defaultSprite;
        m_flag.overrideSprite = SingletonBehaviour<GlobalAssets>.instance.GetFlag( m_user.Country);
        if(m_user.Sprite != null)
        {
            m_userIcon.overrideSprite = m_user.Sprite;
        }
        else if (m_user.PictureUrl != null)
        {
            m_user.DownloadPicture(OnPictureDownloaded);
        }
    }

    public void UpdateVisualsAfterRequest()
    {
        m_isSelected = false;
        UpdateColor();
        // The value 1 must match OnClick and GUIFriends.OnSendGiftClicked, or the marker, the
        // selection and the send filter disagree.
        m_alreadyRequested.SetActive(!FacebookSocialUtil.CanSendRequest(m_user.FBId, 1));
    }

    private void OnPictureDownloaded(bool success)
    {
        if(success)
        {
            m_userIcon.overrideSprite = m_user.Sprite;
        }
    }

    void OnClick()
    {
        // Clicks on friends that cannot be sent a request are ignored, so those friends never
        // become selected.
        if(FacebookSocialUtil.CanSendRequest(m_user.FBId, 1))
        {
            m_isSelected = !m_isSelected;
            UpdateColor();
        }
        
    }

    void UpdateColor()
    {
        m_background.color = m_isSelected ? m_selectColor : m_baseColor;
    }

}
