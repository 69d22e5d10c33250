/*
 * Holds one theme's colours and fog range on a theme prefab. Apply writes the gradient to the
 * given background and the per-axis colours and fog values into the shared material's shader
 * properties.
 */
using UnityEngine;

public class Theme : MonoBehaviour
{
    public Material mainMaterial;

    public Color32 cameraBottomColor = Color.black;
    public Color32 cameraTopColor = Color.white;

    public Color32 colorY_P = Color.white;
    public Color32 colorY_N = Color.white;
    public Color32 colorX_P = Color.white;
    public Color32 colorX_N = Color.white;
    public Color32 colorZ_P = Color.white;
    public Color32 colorZ_N = Color.white;

    public float fogStartY;
    public float fogEndY = -13f;

    public Color32 fogStartColor = Color.white;
    public Color32 fogEndColor = Color.white;	

    public void Apply(BackgroundGradient cameraGradient)
    {
        cameraGradient.SetColors(cameraBottomColor, cameraTopColor);

        // Each _N field goes to the property with the M suffix, e.g. colorY_N is written to
        // _ColorYM.
        mainMaterial.SetColor("_ColorYP", colorY_P);
        mainMaterial.SetColor("_ColorYM", colorY_N);
        mainMaterial.SetColor("_ColorXP", colorX_P);
        mainMaterial.SetColor("_ColorXM", colorX_N);
        mainMaterial.SetColor("_ColorZP", colorZ_P);
        mainMaterial.SetColor("_ColorZM", colorZ_N);

        // The fog range is given along y, from fogStartY down to fogEndY, which defaults to -13.
        mainMaterial.SetFloat("_FogRangeStart", fogStartY);
        mainMaterial.SetFloat("_FogRangeEnd", fogEndY);

        mainMaterial.SetColor("_FogStartColor", fogStartColor);
        mainMaterial.SetColor("_FogEndColor", fogEndColor);
    }    
}
