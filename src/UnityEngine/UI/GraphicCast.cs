/*
 * A Graphic that builds an empty mesh, so it draws nothing but can still serve as a raycast
 * target.
 */
using UnityEngine;

namespace UnityEngine.UI
{
	public class GraphicCast : Graphic 
	{
		protected override void OnPopulateMesh( VertexHelper vh )
		{
			vh.Clear();
		}
	}
}
