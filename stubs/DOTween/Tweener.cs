// Stand-in for the DOTween plug-in (DG.Tweening): the game only keeps a Tweener field.
namespace DG.Tweening
{
    public class Tweener
    {
    }
}
