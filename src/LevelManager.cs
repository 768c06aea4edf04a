/*
 * Tints the skybox, ground material and optional star material from levelColor. Awake applies the
 * colour at once, then each fixed step eases every material 5% toward a target whose HSV value is
 * scaled by valueMultiplier.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelManager : MonoBehaviour
{
    public Color levelColor;
    public Material groundMat;

    public Material SkyMat2;

    public float valueMultiplier = 1;

    private void Awake()
    {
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
        Color color = Color.HSVToRGB(h, s, v * valueMultiplier);
        // Each step closes 5% of the remaining gap, about 64% after 20 steps; background 2 keeps
        // its own tint.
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
