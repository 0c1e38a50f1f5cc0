// Stand-in for UnityEngine.CanvasGroup (alpha, interactable, blocksRaycasts, ignoreParentGroups for
// the UI below it) and ICanvasRaycastFilter.
namespace UnityEngine
{
    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    public sealed class CanvasGroup : Behaviour, ICanvasRaycastFilter
    {
        [SerializeField] float m_Alpha = 1f;
        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
        /// <summary>
        /// Setting these, or alpha, sends no OnCanvasGroupChanged to the UI below, unlike Unity,
        /// which does.
        /// </summary>
        [field: SerializeField] public bool interactable { get; set; } = true;
        [field: SerializeField] public bool blocksRaycasts { get; set; } = true;
        [field: SerializeField] public bool ignoreParentGroups { get; set; }

        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) { return blocksRaycasts; }
    }
}
