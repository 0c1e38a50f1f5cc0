/*
 * Collects game messages into a scrolling list and shows the newest ones one at a time as a fading
 * banner. AddMessage is the static entry point: messages posted before the panel instance exists
 * wait in a static list, and Start flushes that list. Each message is queued for the banner,
 * counted and given its own prefab item in the list. A coroutine started in Start pops the queue,
 * fades the text in, holds it and fades it out. The unread count colours the indicator, and the
 * message count decides whether the list or an empty placeholder shows.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class GUIMessage : GUIPanelSingleton<GUIMessage> {

    [SerializeField] private Text m_newestMessage;
    /// <summary>
    /// The banner queue is separate from the list items; the coroutine drains it, and the message
    /// stays in the list after its banner is gone.
    /// </summary>
    private Queue<string> m_messgesToShow = new Queue<string>();
    [SerializeField] private float m_displayTime = 5f;
    [SerializeField] private float m_refreshTime = 1f;

    [SerializeField] private Image m_indicator;
    [SerializeField] private Text m_indicatorValue;
    [SerializeField] private Button m_button;
    [SerializeField] private GUIFold m_guiFold;
    [SerializeField] private GUIPanel m_panel;

    [SerializeField] private Transform m_messagesHolder;
    [SerializeField] private GameObject m_messagePrefab;
    [SerializeField] private ScrollRect m_scroll;
    [SerializeField] private Button m_clearMessages;
    [SerializeField] private GameObject m_noMessages;

    private GTweenAlpha m_tween;
    /// <summary>
    /// m_messagesCount is the number of items in the list and drops when an item is deleted;
    /// m_messagesToRead is the unread badge and is zeroed when the panel opens.
    /// </summary>
    private int m_messagesCount;
    private int m_messagesToRead;
    private bool m_queueStarted;

    private bool m_panelOpened;

    /// <summary>
    /// Static, so messages posted before this panel starts are kept; Start replays them in order
    /// and then clears the list.
    /// </summary>
    private static List<string> m_waitingMessages = new List<string>();


    public override void Start() {
        base.Start();
        m_guiFold.onFold = OnMessageClicked;
        m_clearMessages.onClick.AddListener(OnClearClicked);

        m_tween = m_newestMessage.GetComponent<GTweenAlpha>();
        m_messagesToRead = 0;
        m_messagesCount = 0;

        // The flag keeps a single banner coroutine running; OnDestroy resets it and stops the
        // coroutine.
        if (!m_queueStarted) {
            m_queueStarted = true;
            StartCoroutine(ShowNewMessagesFromQueue());
        }

        for (int i = 0; i < m_waitingMessages.Count; i++) {
            // Waiting messages go through AddMessageAndShow, so each one counts as unread and gets
            // its own banner.
            AddMessageAndShow(m_waitingMessages[i]);
        }

        m_waitingMessages.Clear();

        RefreshMessageIndicator();
    }

    public static void AddMessage(string message) {
        if (instance != null) {
            instance.AddMessageAndShow(message);
        } else {
            m_waitingMessages.Add(message);
        }
        
    }

    private void AddMessageAndShow(string message) {
        m_messgesToShow.Enqueue(message);
        m_messagesCount++;
        m_messagesToRead++;

        GameObject newMess = Instantiate(m_messagePrefab);
        newMess.GetComponent<GUIMessageItem>().SetupMessage(message);
        // SetParent keeps the world transform by default, so the local scale is forced back to one
        // under the holder.
        newMess.transform.SetParent(m_messagesHolder);
        newMess.transform.localScale = Vector3.one;

        RefreshMessageIndicator();
    }

    private void RefreshMessageIndicator() {
        // Red while any message is unread and grey at zero; the number shows the unread count.
        m_indicator.color = (m_messagesToRead > 0) ? Color.red : Color.grey;
        m_indicatorValue.text = m_messagesToRead.ToString();

    }

    private void RefreshMessagePanel() {
        bool active = m_messagesCount > 0;

        // With zero messages the list and the clear button are hidden and the placeholder is
        // shown; the scroll position always returns to the start.
        m_scroll.horizontalNormalizedPosition = 0f;
        m_scroll.gameObject.SetActive(active);
        m_clearMessages.gameObject.SetActive(active);
        m_noMessages.SetActive(!active);

    }

    public void OnMessageClicked(bool state) {
        // The fold state is inverted here: false means the panel is now open, and opening marks
        // every message as read.
        m_panelOpened = !state;

        if(m_panelOpened) {
            m_messagesToRead = 0;
            RefreshMessageIndicator();
            RefreshMessagePanel();
        }
        
        m_scroll.verticalNormalizedPosition = 1f;
    }


    #region OnButtonActions

    private void OnClearClicked() {
        // Children are destroyed from last to first; Destroy takes effect at the end of the frame,
        // so the counters are reset directly rather than read back from the holder.
        for (int i = m_messagesHolder.childCount - 1; i >= 0; i--) {
            Destroy(m_messagesHolder.GetChild(i).gameObject, 0f);
        }

        m_messagesCount = 0;
        m_messagesToRead = 0;
        RefreshMessagePanel();
        RefreshMessageIndicator();
    }

    #endregion OnButtonActions

    /// <summary>
    /// called from items
    /// </summary>
    public void DecrementMessagesCount() {
        // Called by a list item when it is deleted; only the list count drops, and the unread
        // badge is left as it is.
        m_messagesCount--;
        RefreshMessagePanel();
    }

    private void OnDestroy() {
        m_queueStarted = false;
        StopAllCoroutines();
    }

    private IEnumerator ShowNewMessagesFromQueue() {
        // The first banner waits a fixed five seconds after Start, independent of m_displayTime.
        yield return new WaitForSeconds(5f);

        while (m_queueStarted) {
            if(m_messgesToShow.Count > 0) {
                string message = m_messgesToShow.Dequeue();
                m_newestMessage.text = message;
                m_tween.PlayForward();

                // Each message takes m_displayTime plus the tween time, for example 5 s shown plus
                // a 0.5 s fade-out before the next one; with an empty queue it polls every
                // m_refreshTime.
                yield return new WaitForSeconds(m_displayTime);
                m_tween.PlayBackwards();
                yield return new WaitForSeconds(m_tween.time);
                m_newestMessage.text = string.Empty;
            } else {
                yield return new WaitForSeconds(m_refreshTime);
            }
        }
    }
}
