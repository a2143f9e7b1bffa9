// Stand-in for DOTween's DG.Tweening.Ease enum (only the enum is used by the game scripts).
namespace DG.Tweening
{
    public enum Ease { Linear }
}
