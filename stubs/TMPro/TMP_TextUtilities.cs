// Stand-in for TextMeshPro (TMP_TextUtilities): finds the link under a position, with the text's
// characters laid out one unit each along x from the text's transform position.
using UnityEngine;

namespace TMPro
{
    public static class TMP_TextUtilities
    {
        /// <summary>
        /// The index in textInfo.linkInfo of the link whose characters hold the position, or -1.
        /// </summary>
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
        {
            float offset = position.x - text.transform.position.x;
            if (offset < 0f)
                return -1;
            int character = (int)offset;
            TMP_LinkInfo[] links = text.textInfo.linkInfo;
            for (int i = 0; i < links.Length; i++)
            {
                if (character >= links[i].linkTextfirstCharacterIndex && character < links[i].linkTextfirstCharacterIndex + links[i].linkTextLength)
                    return i;
            }
            return -1;
        }
    }
}
