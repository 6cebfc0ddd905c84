// Stand-in for DOTween (DG.Tweening): the scripts only have `using DG.Tweening;` and call nothing in it.
namespace DG.Tweening
{
	internal static class NamespaceHolder
	{
	}
}
