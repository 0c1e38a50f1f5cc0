// Stand-in for the Fast Shadow Receiver plug-in's mesh tree asset (the tree MeshTreeRoot holds).
namespace FastShadowReceiver
{
    public class OctMeshTree : UnityEngine.ScriptableObject
    {
    }
}
