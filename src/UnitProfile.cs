using UnityEngine;

/// <summary>
/// The look of one character: the colours and materials its unit is painted with. Each character
/// the players choose from is one of these.
/// </summary>
[CreateAssetMenu(menuName = "ScriptableObject/UnitProfile", order = 999)]
public class UnitProfile : ScriptableObject
{
    [Header("Colour Properties")]
    public Color primaryColor = Color.white;
    public Color secondaryColor = Color.white;

    [Header("Material Properties")]
    public Material headMaterial;
    public Material bodyMaterial;
    public Material handMaterial;
}
