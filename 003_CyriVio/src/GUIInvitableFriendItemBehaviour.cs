/*
 * Shows one Facebook friend who can be invited, with their name and downloaded picture, and lets
 * the player toggle a selection that GUIFriends.OnInviteClicked reads. Init redraws only when the
 * friend id changes. UpdateVisualsAfterRequest clears the selection and shows the already-invited
 * marker until the invite delay has passed for this friend.
 */
using UnityEngine;
using UnityEngine.UI;
using static CyriVio.MultiplatformSDK.FacebookPlatform;

internal class GUIInvitableFriendItemBehaviour : MonoBehaviour
{

    public bool m_isSelected { get; private set; }

    Friend m_friend;

    [SerializeField]
    Sprite m_defaultSprite;

    [SerializeField]
    Image m_userIcon;

    [SerializeField]
    Text m_username;

    [SerializeField]
    Button m_button;

    [SerializeField]
    Image m_background;

    [SerializeField]
    Color m_baseColor;

    [SerializeField]
    Color m_selectColor;

    [SerializeField]
    GameObject m_alreadyInvited;

    void Awake()
    {
        m_button.onClick.AddListener(OnClick);
    }

    public void Init(Friend friend, bool forceUpdate = false)
    {
        // A row that keeps the same friend id keeps its selection and picture across page redraws
        // unless forceUpdate is set.
        if (m_friend == null || m_friend.Id != friend.Id || forceUpdate)
        {
            m_friend = friend;
            UpdateVisuals();
            UpdateVisualsAfterRequest();
        }
    }

    public string GetFriendId()
    {
        return m_friend.Id;
    }

    void UpdateVisuals()
    {
        m_username.text = m_friend.Name;
        // The default sprite goes first so a reused row never shows the previous friend's picture.
        // With no PictureUrl, it stays.
        m_userIcon.overrideSprite = m_defaultSprite;
        if (m_friend.PictureUrl != null)
        {
            // The progress callback is ignored. Only the finished texture is used, and only while
            // the row still shows the friend it was asked for.
            Friend friend = m_friend;
            SingletonBehaviour<PHPBinding>.instance.DownloadPicture(m_friend.PictureUrl, (value)=>{}, (success, texture) =>
            {
                if (friend == m_friend)
                    OnPictureDownloaded(success, texture);
            });
        }
    }

    public void UpdateVisualsAfterRequest()
    {
        m_isSelected = false;
        UpdateColor();
        // The delay must match OnClick and GUIFriends.OnInviteClicked, or the marker and the send
        // filter disagree.
        m_alreadyInvited.SetActive(!FacebookSocialUtil.CanSendRequest(m_friend.Id, FacebookSocialUtil.delayBetweenInvitesInDays));
    }

    private void OnPictureDownloaded(bool success, Texture2D texture)
    {
        if (success)
        {
            // A new sprite is built over the whole texture, pivoted at its centre, at 100 pixels
            // per unit.
            m_userIcon.overrideSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f,0.5f), 100);
        }
    }

    void OnClick()
    {
        // Clicks on friends still inside the invite delay are ignored, so those friends can never
        // be selected or sent an invitation.
        if (FacebookSocialUtil.CanSendRequest(m_friend.Id, FacebookSocialUtil.delayBetweenInvitesInDays))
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
