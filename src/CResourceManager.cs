using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;

namespace soldier
{
    /// <summary>
    /// Gère les ressources de la librairie : tables de caractères (textes des fields et du kernel),
    /// table d'affichage des events, et compression LZSS.
    /// </summary>
    public class CResourceManager
    {
        #region Attributes
        private const int LZSS_WINDOW = 4096;
        private const int LZSS_START = 0xFEE;
        private const int LZSS_MIN = 3;
        private const int LZSS_MAX = 18;
        private const byte FIRST_ESCAPE = 0xFA;
        private const byte LAST_ESCAPE = 0xFE;
        private const byte END_TEXT = 0xFF;

        private static List<XmlElement> m_eventTable;

        /// <summary>
        /// code (un octet, ou first * 256 + second pour une séquence 0xFA-0xFE) vers texte
        /// </summary>
        private Dictionary<int, string> m_decodeTable = new Dictionary<int, string>();
        private Dictionary<string, int> m_encodeTable = new Dictionary<string, int>();
        private int[] m_sizeTable = new int[65536];
        #endregion

        #region Constructors
        /// <summary>
        /// Charge la table de caractères intégrée (PAL et NTSC partagent la même table).
        /// </summary>
        /// <param name="pData">Textes de field ou du kernel.</param>
        /// <param name="pRegion">La région.</param>
        public CResourceManager(eAsciiTableData pData, eAsciiTableRegion pRegion)
        {
            using (Stream l_stream = OpenResource(pData == eAsciiTableData.FIELD ? "FieldText.xml" : "KernelText.xml"))
                LoadTable(l_stream);
        }

        /// <summary>
        /// Charge une table de caractères fournie par l'appelant.
        /// </summary>
        /// <param name="pData">Textes de field ou du kernel.</param>
        /// <param name="pPath">Le fichier XML de la table.</param>
        public CResourceManager(eAsciiTableData pData, string pPath)
        {
            using (Stream l_stream = File.OpenRead(pPath))
                LoadTable(l_stream);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Largeur en pixels de chaque code (first * 256 + second pour une séquence 0xFA-0xFE).
        /// </summary>
        public int[] SizeTable { get { return m_sizeTable; } }

        /// <summary>
        /// Table d'affichage des events : attributs code (opcode hexa) et display.
        /// </summary>
        public static List<XmlElement> EventTable
        {
            get
            {
                if (m_eventTable == null)
                {
                    XmlDocument l_doc = new XmlDocument();
                    using (Stream l_stream = OpenResource("EventTable.xml"))
                        l_doc.Load(l_stream);
                    List<XmlElement> l_list = new List<XmlElement>();
                    foreach (XmlElement l_elt in l_doc.DocumentElement.GetElementsByTagName("event"))
                        l_list.Add(l_elt);
                    m_eventTable = l_list;
                }
                return m_eventTable;
            }
        }
        #endregion

        #region Text
        private static Stream OpenResource(string pName)
        {
            return Assembly.GetExecutingAssembly().GetManifestResourceStream("soldier.Resources." + pName);
        }

        private void LoadTable(Stream pStream)
        {
            XmlDocument l_doc = new XmlDocument();
            l_doc.Load(pStream);
            foreach (XmlElement l_elt in l_doc.DocumentElement.GetElementsByTagName("char"))
            {
                int l_code = Convert.ToInt32(l_elt.GetAttribute("code"), 16);
                string l_text = l_elt.GetAttribute("text");
                m_decodeTable[l_code] = l_text;
                m_encodeTable[l_text] = l_code;
                m_sizeTable[l_code] = int.Parse(l_elt.GetAttribute("width"));
            }
        }

        /// <summary>
        /// Décode une chaîne d'octets (un char par octet, terminateur 0xFF facultatif) en texte lisible.
        /// Un code absent de la table devient {xHH} (ou {xHHHH}), un '{' de la table devient "{{".
        /// </summary>
        public string DecodeString(string pBytes)
        {
            StringBuilder l_result = new StringBuilder();
            int l_length = pBytes.Length;
            if (l_length > 0 && pBytes[l_length - 1] == END_TEXT) l_length--;

            for (int i = 0; i < l_length; i++)
            {
                int l_code = pBytes[i];
                if (l_code >= FIRST_ESCAPE && l_code <= LAST_ESCAPE && i + 1 < l_length)
                    l_code = l_code * 256 + pBytes[++i];

                string l_text;
                if (!m_decodeTable.TryGetValue(l_code, out l_text))
                    l_text = String.Format(l_code > 0xFF ? "{{x{0:X4}}}" : "{{x{0:X2}}}", l_code);
                else if (l_text == "{")
                    l_text = "{{";
                l_result.Append(l_text);
            }
            return l_result.ToString();
        }

        /// <summary>
        /// Encode un texte en chaîne d'octets (un char par octet) terminée par 0xFF.
        /// </summary>
        public string EncodeString(string pText)
        {
            StringBuilder l_result = new StringBuilder();

            for (int i = 0; i < pText.Length; i++)
            {
                int l_code = -1;
                if (pText[i] == '{')
                {
                    int l_end = pText.IndexOf('}', i);
                    if (i + 1 < pText.Length && pText[i + 1] == '{')
                    {
                        l_code = EncodeChar('{');
                        i++;
                    }
                    else if (l_end > 0)
                    {
                        string l_tag = pText.Substring(i, l_end - i + 1);
                        int l_found;
                        if (m_encodeTable.TryGetValue(l_tag, out l_found)
                            || ((l_tag.Length == 5 || l_tag.Length == 7) && l_tag[1] == 'x'
                                && int.TryParse(l_tag.Substring(2, l_tag.Length - 3), NumberStyles.HexNumber, null, out l_found)))
                        {
                            l_code = l_found;
                            i = l_end;
                        }
                    }
                }
                if (l_code < 0) l_code = EncodeChar(pText[i]);

                if (l_code > 0xFF) l_result.Append((char)(l_code >> 8));
                l_result.Append((char)(l_code & 0xFF));
            }
            l_result.Append((char)END_TEXT);
            return l_result.ToString();
        }

        /// <summary>
        /// Code d'un caractère (l'espace pour un caractère absent de la table).
        /// </summary>
        public int EncodeChar(char pChar)
        {
            int l_code;
            return m_encodeTable.TryGetValue(pChar.ToString(), out l_code) ? l_code : 0;
        }
        #endregion

        #region LZSS
        /// <summary>
        /// Décompresse un flux LZSS (sans l'entête de taille).
        /// </summary>
        /// <returns>La taille décompressée.</returns>
        public static int DecodeLZSS(byte[] pInput, MemoryStream pOutput)
        {
            byte[] l_window = new byte[LZSS_WINDOW];
            int l_pos = LZSS_START;
            int l_count = 0;
            int l_flags = 0;
            int i = 0;

            while (i < pInput.Length)
            {
                l_flags >>= 1;
                if ((l_flags & 0x100) == 0)
                {
                    l_flags = pInput[i++] | 0xFF00;
                    if (i >= pInput.Length) break;
                }

                if ((l_flags & 1) != 0)
                {
                    l_window[l_pos] = pInput[i++];
                    pOutput.WriteByte(l_window[l_pos]);
                    l_pos = (l_pos + 1) & (LZSS_WINDOW - 1);
                    l_count++;
                }
                else
                {
                    int l_ref = pInput[i] | ((pInput[i + 1] & 0xF0) << 4);
                    int l_len = (pInput[i + 1] & 0x0F) + LZSS_MIN;
                    i += 2;
                    for (int k = 0; k < l_len; k++)
                    {
                        l_window[l_pos] = l_window[(l_ref + k) & (LZSS_WINDOW - 1)];
                        pOutput.WriteByte(l_window[l_pos]);
                        l_pos = (l_pos + 1) & (LZSS_WINDOW - 1);
                        l_count++;
                    }
                }
            }
            return l_count;
        }

        /// <summary>
        /// Compresse en LZSS : écrit la taille du flux compressé (4 octets) puis le flux.
        /// </summary>
        public static void EncodeLZSS(byte[] pInput, MemoryStream pOutput)
        {
            MemoryStream l_stream = new MemoryStream();
            List<byte> l_block = new List<byte>();
            int[] l_head = new int[65536];
            int[] l_prev = new int[pInput.Length];
            int l_flags = 0, l_bit = 0, i = 0;

            for (int k = 0; k < l_head.Length; k++) l_head[k] = -1;

            while (i < pInput.Length)
            {
                // Recherche de la plus longue répétition dans la fenêtre
                int l_bestLen = 0, l_bestPos = 0;
                if (i + LZSS_MIN <= pInput.Length)
                {
                    int l_max = Math.Min(LZSS_MAX, pInput.Length - i);
                    for (int c = l_head[Hash(pInput, i)]; c >= 0 && i - c < LZSS_WINDOW - LZSS_MAX; c = l_prev[c])
                    {
                        int l_len = 0;
                        while (l_len < l_max && pInput[c + l_len] == pInput[i + l_len]) l_len++;
                        if (l_len > l_bestLen) { l_bestLen = l_len; l_bestPos = c; }
                        if (l_len == l_max) break;
                    }
                }

                int l_step = 1;
                if (l_bestLen >= LZSS_MIN)
                {
                    int l_ref = (l_bestPos + LZSS_START) & (LZSS_WINDOW - 1);
                    l_block.Add((byte)l_ref);
                    l_block.Add((byte)(((l_ref >> 4) & 0xF0) | (l_bestLen - LZSS_MIN)));
                    l_step = l_bestLen;
                }
                else
                {
                    l_flags |= 1 << l_bit;
                    l_block.Add(pInput[i]);
                }

                for (int k = 0; k < l_step; k++, i++)
                {
                    if (i + LZSS_MIN > pInput.Length) continue;
                    int l_hash = Hash(pInput, i);
                    l_prev[i] = l_head[l_hash];
                    l_head[l_hash] = i;
                }

                if (++l_bit == 8 || i >= pInput.Length)
                {
                    l_stream.WriteByte((byte)l_flags);
                    l_stream.Write(l_block.ToArray(), 0, l_block.Count);
                    l_block.Clear();
                    l_flags = 0;
                    l_bit = 0;
                }
            }

            pOutput.Write(BitConverter.GetBytes((int)l_stream.Length), 0, 4);
            l_stream.WriteTo(pOutput);
        }

        private static int Hash(byte[] pInput, int pPos)
        {
            return ((pInput[pPos] << 8) ^ (pInput[pPos + 1] << 4) ^ pInput[pPos + 2]) & 0xFFFF;
        }
        #endregion
    }
}
