using TMPro;
using UnityEngine;

/// <summary>
/// The figure standing for one player slot on the character selection screen: painted like the
/// chosen character, with a status line in the player's colour.
/// </summary>
public class PlayerAvatar : MonoBehaviour
{
    public static string readyText = "Ready";
    public static string notReadyText = "Not Ready";

    [Header("Avatar Geo")]
    public Renderer headRenderer;
    public Renderer bodyRenderer;
    public Renderer leftHandRenderer;
    public Renderer rightHandRenderer;

    [Header("Status")]
    public TextMeshProUGUI statusText;

    /// <summary>
    /// Paints the avatar the way Unit paints a spawned body from its profile; the status text takes
    /// the player's primary colour, which also tints its button sprite.
    /// </summary>
    public void SetupProfile(UnitProfile character, UnitProfile playerProfile)
    {
        if (headRenderer != null)
        {
            if (character.headMaterial != null)
            {
                headRenderer.material = character.headMaterial;
            }
            headRenderer.material.SetColor("_EmissionColor", character.primaryColor);
            headRenderer.material.color = character.secondaryColor;
        }
        if (bodyRenderer != null)
        {
            if (character.bodyMaterial != null)
            {
                bodyRenderer.material = character.bodyMaterial;
            }
            bodyRenderer.material.SetColor("_EmissionColor", character.primaryColor);
            bodyRenderer.material.color = character.secondaryColor;
        }
        if (leftHandRenderer != null)
        {
            if (character.handMaterial != null)
            {
                leftHandRenderer.material = character.handMaterial;
            }
            leftHandRenderer.material.color = character.secondaryColor;
        }
        if (rightHandRenderer != null)
        {
            if (character.handMaterial != null)
            {
                rightHandRenderer.material = character.handMaterial;
            }
            rightHandRenderer.material.color = character.secondaryColor;
        }

        statusText.color = playerProfile.primaryColor;
    }

    public void Ready(bool ready)
    {
        statusText.text = ready ? readyText : notReadyText;
    }
}
