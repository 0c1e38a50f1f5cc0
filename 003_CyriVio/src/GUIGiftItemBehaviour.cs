/*
 * Shows one received gift request with its sender and creation time. Its two buttons pass the
 * request to FacebookSocialUtil.ProcessRequest, one choosing the gold and reputation reward and
 * the other the timeshift reward.
 */
using UnityEngine;
using UnityEngine.UI;
using static CyriVio.MultiplatformSDK.FacebookPlatform;

internal class GUIGiftItemBehaviour : MonoBehaviour
{

    public RequestData m_request { get; private set; }

    [SerializeField]
    Text m_text;
    [SerializeField]
    Text m_userName;
    [SerializeField]
    Button m_button;
    [SerializeField]
    Button m_button2;
    [SerializeField]
    Text m_buttonLabel;
    [SerializeField]
    Text m_button2Label;
    private void Start()
    {
        m_button.onClick.AddListener(OnClick);
        m_button2.onClick.AddListener(OnClick2);
    }

    public void Init(RequestData request, int cash, int reputation, float timeshift)
    {
        // The labels are built only when the request id changes. Reward values passed for a
        // request that is already shown do not update the labels.
        if (m_request == null || m_request.Id != request.Id)
        {
            m_request = request;
            m_text.text = m_request.Data["rt"] + " - " + m_request.CreatedTime;
            m_userName.text = request.FromName;
            // These labels only display the amounts. GUIFriends.OnGiftCollected grants the rewards
            // from its own fields.
            m_buttonLabel.text = ": +" + cash + "$ +" + reputation + " REP";
            m_button2Label.text = ": +" + timeshift + "s timeshift";
        }
    }

    void OnClick()
    {
        FacebookSocialUtil.ProcessRequest(m_request, FacebookSocialUtil.RewardChoice.GoldRep);
    }

    void OnClick2()
    {
        FacebookSocialUtil.ProcessRequest(m_request, FacebookSocialUtil.RewardChoice.TimeShift);
    }
}
