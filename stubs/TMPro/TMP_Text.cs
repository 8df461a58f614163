// Stand-in for TextMeshPro (TMP_Text, TextMeshProUGUI): keeps text and colour, formats SetText
// numbers, reads <link="id"> tags into textInfo.linkInfo; draws nothing. Host side: TextChanged.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace TMPro
{
    public abstract class TMP_Text : MonoBehaviour
    {
        #region Host-side

        /// <summary>
        /// Raised whenever a text changes, so the host can print what a player would read.
        /// </summary>
        public static event Action<TMP_Text> TextChanged;
        private static void OnTextChanged(TMP_Text tmpText)
        {
            if (TextChanged != null)
                TextChanged(tmpText);
        }

        #endregion

        #region Public

        [SerializeField] private string m_text = string.Empty;
        public string text
        {
            get { return m_text; }
            set
            {
                if (m_text == value)
                    return;
                m_text = value;
                OnTextChanged(this);
            }
        }

        [SerializeField] private Color m_fontColor = Color.white;
        public Color color { get { return m_fontColor; } set { m_fontColor = value; } }

        /// <summary>
        /// The links of the current text, in order.
        /// </summary>
        public TMP_TextInfo textInfo { get { return TMP_TextInfo.Parse(m_text); } }

        public void SetText(string sourceText)
        {
            text = sourceText;
        }

        /// <summary>
        /// Writes arg0 at each {0} of the format; {0:N} gives N decimals.
        /// </summary>
        public void SetText(string sourceText, float arg0)
        {
            StringBuilder result = new StringBuilder();
            for (int i = 0; i < sourceText.Length; i++)
            {
                int close = sourceText[i] == '{' ? sourceText.IndexOf('}', i) : -1;
                if (close < 0)
                {
                    result.Append(sourceText[i]);
                    continue;
                }
                string spec = sourceText.Substring(i + 1, close - i - 1);
                int colon = spec.IndexOf(':');
                string decimals = colon < 0 ? string.Empty : spec.Substring(colon + 1);
                result.Append(colon < 0 ? arg0.ToString(CultureInfo.InvariantCulture) : arg0.ToString("F" + decimals, CultureInfo.InvariantCulture));
                i = close;
            }
            text = result.ToString();
        }

        #endregion
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_TextInfo
    {
        /// <summary>
        /// This stub builds a new TMP_TextInfo on every read of textInfo by parsing the current
        /// text, so linkInfo holds exactly the links found. In TextMeshPro, textInfo is filled when
        /// the text mesh is generated, and linkInfo can hold more entries than its linkCount.
        /// </summary>
        public TMP_LinkInfo[] linkInfo;

        /// <summary>
        /// Counts the characters outside tags; a link spans the characters between its
        /// &lt;link="id"&gt; (or &lt;link=id&gt;) and &lt;/link&gt;.
        /// </summary>
        internal static TMP_TextInfo Parse(string text)
        {
            List<TMP_LinkInfo> links = new List<TMP_LinkInfo>();
            if (text == null)
                text = string.Empty;
            string openId = null;
            int openFirst = 0;
            int count = 0;
            for (int i = 0; i < text.Length; i++)
            {
                int close = text[i] == '<' ? text.IndexOf('>', i) : -1;
                if (close < 0)
                {
                    count++;
                    continue;
                }
                string tag = text.Substring(i + 1, close - i - 1);
                if (tag.StartsWith("link="))
                {
                    openId = tag.Substring(5).Trim('"');
                    openFirst = count;
                }
                else if (tag == "/link" && openId != null)
                {
                    links.Add(new TMP_LinkInfo(openId, openFirst, count - openFirst));
                    openId = null;
                }
                i = close;
            }
            return new TMP_TextInfo { linkInfo = links.ToArray() };
        }
    }

    public struct TMP_LinkInfo
    {
        public int linkTextfirstCharacterIndex;
        public int linkTextLength;
        private string linkId;

        internal TMP_LinkInfo(string linkId, int linkTextfirstCharacterIndex, int linkTextLength)
        {
            this.linkId = linkId;
            this.linkTextfirstCharacterIndex = linkTextfirstCharacterIndex;
            this.linkTextLength = linkTextLength;
        }

        public string GetLinkID()
        {
            return linkId;
        }
    }
}
