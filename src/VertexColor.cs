/*
 * Tints meshes at Start with one random color between Color0 and Color1, on this object or, with
 * ColorChildren, on it and all children. Meshes that already have vertex colors are multiplied by
 * the tint; the rest get every vertex set to it.
 */
using UnityEngine;
using System.Collections.Generic;

public class VertexColor : MonoBehaviour {
	
	public bool ColorChildren =false;
	
	[Header("Random color between 2 colors")]
	public Color Color0 = new Color (1, 0, 0, 1);
	public Color Color1 = new Color (1, 1, 0, 1);
	
	
	// Use this for initialization
	void Start () {
		
		Color randomColor = Color.Lerp(Color0,Color1,Random.value);
		List<MeshFilter> mfs = new List<MeshFilter>();
		mfs.AddRange( ColorChildren ? GetComponentsInChildren<MeshFilter>() : GetComponents<MeshFilter>());
		for (int i = mfs.Count-1; i >= 0; i--) 
		{
			MeshFilter v = mfs[i];	
			if( v != null)
			{
				// Reading mesh gives this filter its own mesh instance, so the shared mesh asset
				// is not recolored.
				Mesh mesh  = v.mesh;
				
				bool doCustomPlaneMesh = (mesh.colors.Length>0);
				Color[] colors = doCustomPlaneMesh? mesh.colors : new Color[mesh.vertexCount];
				for (int j = 0; j < colors.Length; j++)
				{
					if(doCustomPlaneMesh)
					{
						colors[j] *= randomColor;
					}else{
						//default planes not assigned vertex colors
						colors[j] = randomColor;
					}
					
				}
				
				mesh.colors = colors;
			}
			
			
		}
		
	}
}
