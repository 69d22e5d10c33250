/*
 * A Graphic that builds no vertices, so it draws nothing but keeps a rectangle for pointer hits.
 */
using UnityEngine;
using UnityEngine.UI;

public class EmptyHitArea : Graphic
{
	protected override void OnPopulateMesh (VertexHelper vh)
	{
		vh.Clear();
	}
}
