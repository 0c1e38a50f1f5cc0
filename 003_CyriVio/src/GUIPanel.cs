using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// A part of the GUI that is shown and hidden. With a GTweenController on its object the panel
/// plays its tweens forward to show and backwards to hide (instant skips to the end); either way it
/// ends with its object active or inactive. Fields marked [MainPanel] are the panel's main panels,
/// of which ActivateMainPanel shows one at a time.
/// </summary>
public class GUIPanel : MonoBehaviour
{
    /// <summary>The panel's own tween controller, or null when it shows and hides at once.</summary>
    public GTweenController tweenController
    {
        get { return GetComponent<GTweenController>(); }
    }

    /// <summary>The tween on this object marked as the panel's specific one.</summary>
    public GTween specificTween
    {
        get { return GetComponents<GTween>().FirstOrDefault(t => t.specificTween); }
    }

    public virtual void Awake()
    {
    }

    public virtual void Start()
    {
    }

    protected virtual void OnEnable()
    {
    }

    public virtual void OnValidate()
    {
    }

    public void Init()
    {
        foreach (GUIPanel panel in MainPanels())
            panel.Init();
    }

    public void InitAndHide()
    {
        Init();
        Deactivate(true);
    }

    public virtual void Activate(bool instant = false)
    {
        GTweenController tween = tweenController;
        bool wasHidden = !gameObject.activeSelf;
        gameObject.SetActive(true);
        if (tween == null)
            return;
        tween.ClearOnFinished();
        if (instant)
        {
            tween.ResetToEnd();
            return;
        }
        if (wasHidden)
            tween.ResetToBeginning();
        tween.PlayForward();
    }

    /// <summary>Shows the panel after the given unscaled delay.</summary>
    public void Activate(float delay)
    {
        this.InvokeUnscaled(() => Activate(), delay);
    }

    public virtual void Deactivate(bool instant = false)
    {
        GTweenController tween = tweenController;
        if (tween == null || instant || !gameObject.activeInHierarchy)
        {
            if (tween != null)
            {
                tween.ClearOnFinished();
                tween.ResetToBeginning();
            }
            gameObject.SetActive(false);
            return;
        }
        tween.ClearOnFinished();
        tween.OnFinishedActionAdd(() => gameObject.SetActive(false));
        tween.PlayBackwards();
    }

    public void SetActive(bool active, bool instant = false)
    {
        if (active)
            Activate(instant);
        else
            Deactivate(instant);
    }

    IEnumerable<GUIPanel> MainPanels()
    {
        return GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .Where(f => typeof(GUIPanel).IsAssignableFrom(f.FieldType) && f.IsDefined(typeof(MainPanelAttribute), true))
            .Select(f => (GUIPanel)f.GetValue(this))
            .Where(p => p != null);
    }

    /// <summary>
    /// Shows panel and hides the other main panels; hideOthersInstant hides them without animation.
    /// </summary>
    public void ActivateMainPanel(GUIPanel panel, bool instant = false, bool hideOthersInstant = false)
    {
        foreach (GUIPanel other in MainPanels())
            if (other != panel)
                other.Deactivate(instant || hideOthersInstant);
        panel.Activate(instant);
    }

    public void DeactivateAllMainPanels(bool instant = false)
    {
        foreach (GUIPanel panel in MainPanels())
            panel.Deactivate(instant);
    }

    /// <summary>Shows the tip object of that name found below the panel.</summary>
    public void ActivateTip(string tip)
    {
        SetTip(tip, true);
    }

    public void DeactivateTip(string tip)
    {
        SetTip(tip, false);
    }

    void SetTip(string tip, bool active)
    {
        Transform tipTransform = transform.Search(tip);
        if (tipTransform == null)
            return;
        GUIPanel panel = tipTransform.GetComponent<GUIPanel>();
        if (panel != null)
            panel.SetActive(active);
        else
            tipTransform.gameObject.SetActive(active);
    }
}
