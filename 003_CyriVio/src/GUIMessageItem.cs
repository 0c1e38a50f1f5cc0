/*
 * One entry in the message list: it shows its text and, when deleted, destroys itself and tells
 * the message panel to lower its count.
 */
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 0649

internal class GUIMessageItem : MonoBehaviour {

    [SerializeField] private Text m_message;
    [SerializeField] private Button m_deleteButton;


    private void Start() {
        m_deleteButton.onClick.AddListener(OnDeleteClick);
    }

    public void SetupMessage(string text) {
        m_message.text = text;
    }

    private void OnDeleteClick() {
        Destroy(gameObject, 0f);
        GUIMessage.instance.DecrementMessagesCount();
    }

}
