/*
 * Fills a TextMeshPro label once at start with the active quality level name, the current screen
 * resolution, the anti-aliasing sample count and the shadow resolution, wrapped in rich-text size
 * and color tags; later settings changes are not reflected.
 */
using UnityEngine;
using TMPro;

public class QualityLevelText : MonoBehaviour
{
    public TextMeshProUGUI qualityLevelText;
    // Start is called before the first frame update
    void Start()
    {
        // Indexing QualitySettings.names with GetQualityLevel yields the active level's display
        // name; the other arguments are formatted through their ToString.
        qualityLevelText.text = string.Format(
                 "<size=40>Graphic Quality: <color=green>{0}</color></size><color=yellow><size=30><color=white>\n\n"
                 + "Resolution: </color><color=green>{1}</color>" +
                 "<color=white>\n" +
                 "Anit Aliasing: </color><color=green>{2}</color>" +
                 "<color=white>\n" +
                 "Shadow Quality: </color><color=green>{3}</color>\n" +
                 "\nto set the quality level, restart" +
                 "\nand set in game launcher.</size></color>",
             QualitySettings.names[QualitySettings.GetQualityLevel()],
             Screen.currentResolution,
             QualitySettings.antiAliasing,
             QualitySettings.shadowResolution);
    }
}
