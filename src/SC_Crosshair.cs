/*
 * Draws a cross at the screen centre on every GUI pass, as two white rectangles tinted by
 * crosshairColor.
 */
using UnityEngine;

public class SC_Crosshair : MonoBehaviour
{
    public Color crosshairColor = Color.red;
    public float crosshairSize = 10f;
    public float crosshairThickness = 2f;

    void OnGUI()
    {
        GUI.color = crosshairColor;

        // Calculer le centre de l'écran
        float centerX = Screen.width / 2;
        // Screen sizes are integers, so the halving truncates before the float conversion: a
        // 1921-pixel width gives 960, not 960.5.
        float centerY = Screen.height / 2;

        // Dessiner la croix
        GUI.DrawTexture(new Rect(centerX - crosshairSize, centerY - crosshairThickness / 2, crosshairSize * 2, crosshairThickness), Texture2D.whiteTexture); // Horizontal
        // Each bar is twice crosshairSize long and shifted back by half the thickness, so both
        // bars are centred on the same point.
        GUI.DrawTexture(new Rect(centerX - crosshairThickness / 2, centerY - crosshairSize, crosshairThickness, crosshairSize * 2), Texture2D.whiteTexture); // Vertical
    }
}
