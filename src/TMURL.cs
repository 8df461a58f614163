/*
 * When this text is clicked, opens url, but only if the link under the pointer has the ID given in
 * tmproID.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class TMURL : MonoBehaviour, IPointerClickHandler
{
    public TextMeshProUGUI m_TextMeshPro;
    public string tmproID;
    public string url;

    public void OnPointerClick(PointerEventData eventData)
    {
        // Returns -1 when no link lies under the pointer. The position comes from
        // Input.mousePosition rather than from eventData.
        int linkIndex = TMP_TextUtilities.FindIntersectingLink(m_TextMeshPro, Input.mousePosition, Camera.main);
        if (linkIndex != -1)
        { // was a link clicked?
            TMP_LinkInfo linkInfo = m_TextMeshPro.textInfo.linkInfo[linkIndex];

            if (linkInfo.GetLinkID() == tmproID)
                Application.OpenURL(url);
        }
    }
}
