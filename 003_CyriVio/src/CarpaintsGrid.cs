/*
 * Shows a grid of paint sample icons for a paint controller and lets the player pick one to edit
 * through an HSV controller. Assigning hvsController hooks its change callback, and assigning
 * paintController runs Setup, which reads the HSV controller, so hvsController must be assigned
 * first. Setup gathers the child icons once, shows one icon per paint, selects the controller's
 * preferred paint and places the selection indicator. Clicks, HSV edits and the reset button all
 * recolour the chosen icon and the main icon from the same target paint.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CarpaintsGrid : GridLayoutGroup
{
  [SerializeField]
  private Button m_buttonReset;

  [SerializeField]
  private RectTransform m_selectionIndicatior;

  private HSVController m_hvsController;
  public HSVController hvsController
  {
    set
    {
      m_hvsController = value;
      m_hvsController.onChanged = OnChangedHSV;
    }
  }

  [SerializeField]
  private Image m_mainIcon;

  [NonSerialized]
  private List<Image> allIcons;
  private int currentId;
  private CCC_Paint m_paintController;
  /// <summary>
  /// The index comes from preffId or from a clicked icon; this is null until the icons have been
  /// collected.
  /// </summary>
  public Image currentIcon
  {
    get
    {
      if (allIcons == null)
        return null;
      return allIcons[currentId];
    }
  }
  public CCC_Paint paintController
  {
    set
    {
      m_paintController = value;
      Setup();
    }
  }

  protected override void Awake()
  {
    base.Awake();

    m_buttonReset.SetupOnPress(ResetCurrent);
  }

  void Setup()
  {
    CollectAllIcons();
    int count = m_paintController.Count;
    for (int i = 0; i < allIcons.Count; i++)
    {
      // Icons past the paint count are hidden: with 8 icons and 5 paints, icons 0 to 4 are shown
      // and 5 to 7 are not.
      bool act = i < count;

      allIcons[i].gameObject.SetActive(act);

      if (act)
        UpdateIcon(allIcons[i], m_paintController.GetItem(i));
    }

    currentId = m_paintController.preffId;
    m_hvsController.targetPaint = m_paintController.GetItem(currentId);
    UpdateIcon(m_mainIcon, m_hvsController.targetPaint);
    SetupBorder();
  }

  public GridLayoutGroup gridLayoutGroup
  {
    get
    {
      return GetComponent<GridLayoutGroup>();
    }
  }
  void CollectAllIcons()
  {
    // Children, inactive ones included, are gathered only once. Each gets its own material copy,
    // so colouring one icon leaves the others and the shared asset unchanged. Each gathered Image
    // must also carry a Button.
    if (allIcons == null || allIcons.Count == 0)
    {
      allIcons = new List<Image>();
      allIcons.AddRange(transform.GetComponentsInChildren<Image>(true));

      var count = 0;
      foreach (var icon in allIcons)
      {
        // Copied inside the loop because count is declared outside it; capturing count directly
        // would give every handler its final value.
        var num = count;
        icon.material = new Material(GlobalAssets.defaultUICarpaintSample);
        icon.GetComponent<Button>().SetupOnPress(() => { OnClick(num); });
        count++;
      }
    }
  }

  void UpdateIcon(Image icon, Paint paint)
  {
    icon.material.SetColor("_Color", paint.paintCustomization.ambientColor.currentColor);
    icon.material.SetColor("_ColorCandy", paint.paintCustomization.candyColor.currentColor);
    icon.material.SetColor("_ColorReflection", paint.paintCustomization.reflectionColor.currentColor);
  }

  void OnClick(int i)
  {
    currentId = i;

    m_paintController.Set(i);
    m_hvsController.targetPaint = m_paintController.GetItem(i);

    UpdateIcon(m_mainIcon, m_hvsController.targetPaint);
    SetupBorder();
  }

  void SetupBorder()
  {
    // Raises the indicator by half the icon's height: an icon at (100, -50) with height 80 puts
    // the indicator at (100, -10).
    if (currentIcon != null)
      m_selectionIndicatior.localPosition = currentIcon.rectTransform.localPosition + Vector3.up * currentIcon.rectTransform.sizeDelta.y / 2;
  }

  void OnChangedHSV()
  {
    UpdateIcon(currentIcon, m_hvsController.targetPaint);
    UpdateIcon(m_mainIcon, m_hvsController.targetPaint);
  }

  public override void SetLayoutVertical()
  {
    base.SetLayoutVertical();
    // Layout also runs outside play mode. During play, the indicator follows the icons each time
    // the grid repositions them.
    if (Application.isPlaying)
    {
      SetupBorder();
    }
  }

  void ResetCurrent()
  {
    m_hvsController.targetPaint.Reset();
    m_hvsController.targetPaint.SaveColorSample(null);
    m_hvsController.Setup();

    UpdateIcon(currentIcon, m_hvsController.targetPaint);
    UpdateIcon(m_mainIcon, m_hvsController.targetPaint);
  }
}
