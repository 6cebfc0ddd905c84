// Stand-in for Anima2D's SpriteMeshInstance: a skinned sprite part with its draw order.
using UnityEngine;

namespace Anima2D
{
	public class SpriteMeshInstance : MonoBehaviour
	{
		public int sortingOrder;
	}
}
