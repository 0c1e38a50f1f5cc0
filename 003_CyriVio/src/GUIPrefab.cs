/*
 * Holds an inspector tag, a hidden index and a hidden copy flag; its Start and OnValidate methods
 * are empty.
 */
using GamePlay;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GUIPrefab : MonoBehaviour
{
  [HideInInspector]
  public int index;
  [HideInInspector]
  public bool copyProperties = false;
  public string prefTag = string.Empty;

  void Start()
  {
  }

  void OnValidate()
  {

  }
}
