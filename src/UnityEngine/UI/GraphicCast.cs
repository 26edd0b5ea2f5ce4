/*
 * Defines a UI Graphic that draws nothing. OnPopulateMesh clears the generated vertices, so the
 * element can still be hit by raycasts without rendering anything.
 */
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class GraphicCast : Graphic
	{
		protected override void OnPopulateMesh(VertexHelper v)
		{
			base.OnPopulateMesh(v);
			v.Clear();
		}
	}
}
