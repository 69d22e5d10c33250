/*
 * Draws a vertical two-colour gradient behind the scene on a quad parented to this camera. Awake
 * builds the quad with the bottom colour on its lower vertices and the top colour on its upper
 * ones, assigns GradientPlaneMaterial, and sizes it to fill the view just inside the far clip
 * plane. SetColors recolours the existing mesh, and UpdateScale resizes the quad for the camera's
 * or a given aspect ratio.
 */
using UnityEngine;

[RequireComponent(typeof (Camera))]
public class BackgroundGradient : MonoBehaviour
{
  public Color32 BottomColor = (Color32) Color.black;
  public Color32 TopColor = (Color32) Color.white;
  public float ExtraSpacing = 2.5f;
  public Material GradientPlaneMaterial;
  private Mesh _mesh;
  private Camera _camera;
  private GameObject gradient_plane;

  public void SetColors(Color32 color_bottom, Color32 color_top)
  {
    this.BottomColor = color_bottom;
    this.TopColor = color_top;
    // Before Awake builds the mesh, only the fields change. Awake then passes them to CreatePlane.
    if (!((UnityEngine.Object) this._mesh != (UnityEngine.Object) null))
      return;
    Color32[] colors32 = this._mesh.colors32;
    // Follows CreatePlane's vertex order: 0 and 1 are the lower corners, 2 and 3 the upper ones.
    colors32[0] = colors32[1] = color_bottom;
    colors32[2] = colors32[3] = color_top;
    this._mesh.colors32 = colors32;
  }

  public void UpdateScale()
  {
    this.UpdateScaleWithCustomAspectRatio(this._camera.aspect);
  }

  public void UpdateScaleWithCustomAspectRatio(float aspectRatio)
  {
    // Sits one unit before the far plane. Half height is tan(fov/2) times that distance plus
    // ExtraSpacing, and half width is that times the aspect. For example, fov 60 and far 1001 give
    // 577.35 + 2.5 = 579.85. The mesh spans -1..1, so scale equals half size.
    float num1 = this._camera.farClipPlane - 1f;
    this.gradient_plane.transform.localPosition = new Vector3(0.0f, 0.0f, num1);
    float num2 = Mathf.Tan(this._camera.fieldOfView * Mathf.Deg2Rad * 0.5f) * num1 + this.ExtraSpacing;
    float num3 = num2 * aspectRatio;
    this.gradient_plane.transform.localScale = new Vector3(num3, num2, 1f);
  }

  private void CreatePlane(Color32 color_bottom, Color32 color_top)
  {
    this.BottomColor = color_bottom;
    this.TopColor = color_top;
    this.gradient_plane = new GameObject("Gradient Plane", new System.Type[2]{ typeof (MeshFilter), typeof (MeshRenderer) });
    this.gradient_plane.transform.SetParent(this._camera.transform, false);
    // Takes the camera's layer, so a camera that culls by layer still renders the plane.
    this.gradient_plane.layer = ((Component) this.gradient_plane.transform.parent).gameObject.layer;
    this._mesh = new Mesh();
    this._mesh.vertices = new Vector3[4]
    {
      new Vector3(-1f, -1f, 0.0f),
      new Vector3(1f, -1f, 0.0f),
      new Vector3(-1f, 1f, 0.0f),
      new Vector3(1f, 1f, 0.0f)
    };
    this._mesh.colors32 = new Color32[4]
    {
      color_bottom,
      color_bottom,
      color_top,
      color_top
    };
    // Two triangles over the four corners form the quad.
    this._mesh.triangles = new int[6]{ 2, 1, 0, 3, 1, 2 };
    this._mesh.RecalculateBounds();
    this._mesh.RecalculateNormals();
    this.gradient_plane.GetComponent<MeshFilter>().mesh = this._mesh;
    this.gradient_plane.GetComponent<MeshRenderer>().sharedMaterial = this.GradientPlaneMaterial;
    this.UpdateScale();
  }

  private void Awake()
  {
    this._camera = this.GetComponent<Camera>();
    this.CreatePlane(this.BottomColor, this.TopColor);
  }
}
