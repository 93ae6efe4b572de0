// Stand-in for DOTween's DG.Tweening.Plugins.Options namespace. UIMain.cs imports it but names none
// of its types; the namespace needs one type to exist, so it holds the options of vector tweens,
// which here have no settings.
namespace DG.Tweening.Plugins.Options
{
    public struct VectorOptions
    {
    }
}
