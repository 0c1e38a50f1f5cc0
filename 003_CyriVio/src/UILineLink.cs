/*
 * Draws a 100-by-100 quad through a CanvasRenderer, using the shared default UI material with the
 * sprite's texture if one is set, tinted by color. RecalculateMesh builds the four vertices and
 * Awake sends them to the renderer. The quad is rebuilt after inspector edits and whenever the
 * rect's sizeDelta or offset changes. OnEnable applies material and vertices, and OnDisable clears
 * the renderer.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof (CanvasRenderer))]
[ExecuteInEditMode]
public class UILineLink : MonoBehaviour
{
  public RectTransform from;
  public RectTransform to;
  public Color color = new Color(1f, 1f, 1f, 1f);
  public Sprite sprite;
  private Vector2 halfRectSize = Vector2.zero;
  public bool rectFromParent;
  private UIVertex[] cornerMesh;
  [System.NonSerialized]
  private List<UIVertex> wholeMesh;
  private CanvasRenderer _canvasRenderer;
  private RectTransform _rect;
  public float yOffset;
  public float size = 10f;
  public float offset = 1f;

  /// <summary>
  /// The first lookup is cached, so a change to rectFromParent only applies after _rect is reset,
  /// as OnValidate does.
  /// </summary>
  private RectTransform rect
  {
    get
    {
      if (this.rectFromParent && this.transform.parent != null)
        return this._rect = this._rect != null ? this._rect : this.transform.parent.GetComponent<RectTransform>();
      return this._rect = this._rect != null ? this._rect : this.GetComponent<RectTransform>();
    }
  }

  private CanvasRenderer canvasRenderer => this._canvasRenderer = this._canvasRenderer != null ? this._canvasRenderer : this.GetComponent<CanvasRenderer>();

  private void Awake()
  {
    this.RecalculateMesh();
    this.canvasRenderer.SetVertices(this.wholeMesh);
  }

  private void UpdateMaterial()
  {
    if (this.sprite != null)
      this.canvasRenderer.SetMaterial(SingletonBehaviour<GlobalAssets>.instance.defaultUIMaterial, this.sprite.texture);
    else
      this.canvasRenderer.SetMaterial(SingletonBehaviour<GlobalAssets>.instance.defaultUIMaterial, null);
    this.canvasRenderer.SetColor(this.color);
  }

  private void RecalculateMesh()
  {
    // Update compares against this value to detect a change; sizeDelta (200,50) with offset 1
    // gives (100.5,25.5).
    this.halfRectSize = this.rect.sizeDelta / 2f + Vector2.one * this.offset / 2f;
    Vector2 localPoint;
    // With a null camera, screen point (0,0) becomes its position in this rect's local space, and
    // the quad is placed from there.
    RectTransformUtility.ScreenPointToLocalPointInRectangle(this.rect, Vector2.zero, null, out localPoint);
    this.wholeMesh = new List<UIVertex>();
    this.cornerMesh = new UIVertex[4];
    UIVertex uiVertex = new UIVertex();
    uiVertex.normal = new Vector3(0f, 0f, 1f);
    uiVertex.color = new Color(1f, 1f, 1f, 1f);
    for (int index = 0; index < 4; ++index)
      this.cornerMesh[index] = uiVertex;
    // Corners run clockwise from top-left, and each uv0 maps the matching corner of the texture.
    this.cornerMesh[0].position = new Vector2(0.0f, 100f) + localPoint;
    this.cornerMesh[1].position = new Vector2(100f, 100f) + localPoint;
    this.cornerMesh[2].position = new Vector2(100f, 0.0f) + localPoint;
    this.cornerMesh[3].position = new Vector2(0.0f, 0.0f) + localPoint;
    this.cornerMesh[0].uv0 = new Vector2(0.0f, 1f);
    this.cornerMesh[1].uv0 = new Vector2(1f, 1f);
    this.cornerMesh[2].uv0 = new Vector2(1f, 0.0f);
    this.cornerMesh[3].uv0 = new Vector2(0.0f, 0.0f);
    this.wholeMesh.Clear();
    this.wholeMesh.AddRange(this.cornerMesh);
  }

  private void OnValidate()
  {
    if (!this.gameObject.activeInHierarchy)
      return;
    this._rect = null;
    this.Awake();
  }

  private void Update()
  {
    if (this.halfRectSize == this.rect.sizeDelta / 2f + Vector2.one * this.offset / 2f)
      return;
    this.Awake();
  }

  private void OnEnable()
  {
    this.UpdateMaterial();
    // SetVertices needs a built list, so the mesh is created here if none exists yet.
    if (this.wholeMesh == null)
      this.Awake();
    this.canvasRenderer.SetVertices(this.wholeMesh);
  }

  private void OnDisable() => this.canvasRenderer.Clear();
}
