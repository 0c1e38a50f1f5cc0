/*
 * Sets up a camera that sees only one layer and places a quad on that layer two units ahead,
 * scaled to fill the view and showing the texture a JitterTexture asset builds; Update rebuilds
 * the quad's texture whenever that asset's settings change.
 */
using UnityEngine;

public class JitterCameraQuad : MonoBehaviour
{
    public MeshRenderer quad;
    public JitterTexture jitterTexture;
    public LayerMask layer;

    [ContextMenu("Refresh")]
    void Refresh()
    {
        quad.material.SetTexture("_MainTex", jitterTexture.texture);
    }

    void Awake()
    {

        Camera mainCamera = GetComponent<Camera>();
        mainCamera.cullingMask = layer;
        int layerIndex = 0;
        // Counts right shifts until one bit is left, giving the index of the highest set bit: mask
        // 256 shifts eight times, so layer 8; a mask with several layers yields only the highest,
        // and an empty mask gives 0.
        for (int mask = layer.value; mask > 1; mask >>= 1)
            layerIndex++;
        quad.gameObject.layer = layerIndex;
        quad.transform.localPosition = Vector3.forward * 2f;
        quad.transform.localRotation = Quaternion.identity;
        // Screen corners unprojected at the quad's depth give the view's world width and height
        // there, which become the quad's scale.
        Vector3 minXScreenPosition = mainCamera.ScreenToWorldPoint(new Vector3(0f, 0f, quad.transform.localPosition.z));
        Vector3 maxXScreenPosition = mainCamera.ScreenToWorldPoint(new Vector3(mainCamera.pixelWidth, 0f, quad.transform.localPosition.z));

        Vector3 minYScreenPosition = mainCamera.ScreenToWorldPoint(new Vector3(0f, 0f, quad.transform.localPosition.z));
        Vector3 maxYScreenPosition = mainCamera.ScreenToWorldPoint(new Vector3(0f, mainCamera.pixelHeight, quad.transform.localPosition.z));

        quad.transform.localScale = new Vector3(Vector3.Distance(maxXScreenPosition, minXScreenPosition) * 1f, Vector3.Distance(maxYScreenPosition, minYScreenPosition) * 1f, 1f);
        Refresh();
    }

    void Update()
    {
        if (jitterTexture.isDirty)
            Refresh();
    }
}
