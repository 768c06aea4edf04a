/*
 * Uses the same colour easing as LevelManager, but Awake first swaps groundMat for the floor
 * material chosen by LevelEditor.floorId. That makes the selected floor the one tinted by
 * levelColor.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelManagerEditor : MonoBehaviour
{
    public Color levelColor;
    public Material groundMat;

    public Material SkyMat2;

    public float valueMultiplier = 1;

    private void Awake()
    {
        LevelEditor editor = FindObjectOfType<LevelEditor>();
        // Needs a LevelEditor in the scene and floorId within its floors array; any groundMat
        // assigned in the inspector is replaced.
        groundMat = editor.floors[LevelEditor.floorId];
        SetSkyboxColor(levelColor);
        groundMat.color = levelColor;
    }

    void Update()
    {
    }

    void FixedUpdate()
    {
        float h, s, v;
        Color.RGBToHSV(levelColor, out h, out s, out v);
        // valueMultiplier scales brightness only: 0.5 halves V and keeps hue and saturation.
        Color color = Color.HSVToRGB(h, s, v * valueMultiplier);
        if (LevelEditor.backgroundId != 2) SetSkyboxColor(Color.Lerp(GetSkyboxColor(), color, 0.05f));
        groundMat.color = Color.Lerp(groundMat.color, color, 0.05f);
        if (SkyMat2 != null)
        {
            Color.RGBToHSV(color, out h, out s, out v);
            // Stars ease toward the target colour at 40% of its value.
            SetStarsColor(Color.Lerp(GetStarsColor(), Color.HSVToRGB(h, s, v * 0.4f), 0.05f));
        }
    }

    void SetSkyboxColor(Color color)
    {
        RenderSettings.skybox.SetColor("_Tint", color);
    }

    Color GetSkyboxColor()
    {
        return RenderSettings.skybox.GetColor("_Tint");
    }

    void SetStarsColor(Color color)
    {
        SkyMat2.SetColor("_TintColor", color);
    }

    Color GetStarsColor()
    {
        return SkyMat2.GetColor("_TintColor");
    }
}
