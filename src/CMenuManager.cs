/*
 * Reads and rewrites fixed-size text slots inside a menu file held as a byte buffer. LoadFile
 * keeps the buffer in m_data, finds the file's StrMenu entry by name, and reads two 16-bit values
 * from the buffer: the address of the first slot and an end address. It then decodes one message
 * per slot of msgSize bytes. SaveFile and SaveFileInIso encode messages back into that same
 * m_data, so LoadFile must run first on the buffer being edited. They then write the whole buffer
 * to a file or pass it to CUpdateManager for the image at p_isoPath.
 */
using soldier.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace soldier
{
    /// <summary>
    /// adrFirst and adrEnd are buffer offsets where the 16-bit start and end addresses are stored,
    /// not the addresses themselves; msgSize is the fixed slot width in bytes.
    /// </summary>
    public struct StrMenu
    {
        internal ushort adrFirst;
        internal ushort adrEnd;
        internal ushort msgSize;
        public StrMenu(ushort p_adrFirst, ushort p_adrEnd, ushort p_size)
        {
            adrFirst = p_adrFirst;
            adrEnd = p_adrEnd;
            msgSize = p_size;
        }
    };

    public class CMenuManager
    {
        private Settings m_myParams;
        private CResourceManager m_res;
        private byte[] m_data;
        private Dictionary<string, StrMenu> m_menuData;


        #region "public function"

        public CMenuManager()
        {
            m_myParams = new Settings();
            m_res = new CResourceManager(eAsciiTableData.KERNEL, eAsciiTableRegion.PAL);

            m_menuData = new Dictionary<string, StrMenu>();
            // For example, CNFGMENU reads its start address from byte 512 and its end address from
            // byte 2804, with slots 68 bytes apart.
            m_menuData.Add("CNFGMENU", new StrMenu(512, 2804, 68));
            m_menuData.Add("LIMTMENU", new StrMenu(2300, 1328, 40));
        }

        #endregion

        #region "private function"

        /// <summary>
        /// GetInfos
        /// </summary>
        /// <param name="p_name"></param>
        /// <returns></returns>
        /// <exception cref="FF7Exception"></exception>
        private StrMenu GetInfos(string p_name)
        {
            // A name such as "CNFGMENU.MNU" is looked up as "CNFGMENU"; any other name throws
            // FF7Exception with an empty message.
            if (!m_menuData.Keys.Contains(p_name.Replace(".MNU", "")))
            {
                throw new FF7Exception("");
            }
            return m_menuData[p_name.Replace(".MNU", "")];
        }

        private void SaveData(List<string> p_lstMsg, string p_fileName)
        {
            StrMenu infos = GetInfos(p_fileName);
            // Writing starts at the same slot address LoadFile read from, so messages land in
            // their slots in list order.
            UInt16 adr = BitConverter.ToUInt16(m_data, infos.adrFirst);

            foreach (string i_msg in p_lstMsg)
            {
                string msg = m_res.EncodeString(i_msg);
                // The limit counts encoded characters; a message exactly msgSize long fills the
                // slot and leaves no zero byte after it.
                if (msg.Length > infos.msgSize)
                {
                    throw new FF7Exception("msg too long!");
                }
                //on initialise buffer ou on efface l'ancien message du buffer
                for (int i = 0; i < infos.msgSize; ++i)
                {
                    // Every byte of the slot is zeroed first, so a shorter new message leaves no
                    // tail of the old one.
                    m_data[adr + i] = 0;
                    if (i < msg.Length)
                    {
                        m_data[adr + i] = (byte)msg[i];
                    }
                }
                adr += infos.msgSize;
            }

        }
        #endregion

        #region public function

        public List<string> LoadFile(string p_name, byte[] p_buffer)
        {
            m_data = p_buffer;
            List<string> lstMsg = new List<string>();

            int j = 0;
            StrMenu infos = GetInfos(p_name);

            ushort adr = BitConverter.ToUInt16(m_data, infos.adrFirst);
            ushort adrMax = BitConverter.ToUInt16(m_data, infos.adrEnd);

            while (adr < adrMax)
            {
                string text = "";
                // Characters are gathered until the END_TEXT byte; j is reset after each slot so
                // each read starts at that slot's first byte.
                for (; m_data[adr + j] != m_myParams.END_TEXT; ++j)
                {
                    text += (char)m_data[adr + j];
                }
                lstMsg.Add(m_res.DecodeString(text));

                // The step is the slot width, not the text length; with a start of 100, an end of
                // 236 and 68-byte slots, slots at 100 and 168 are read and the loop stops at 236.
                adr += infos.msgSize;
                j = 0;
            }

            return lstMsg;
        }

        public void SaveFile(List<string> p_lstMsg, string p_filePath)
        {
            FileInfo filePath = new FileInfo(p_filePath);

            // Only the file name part of the path is used to pick the table entry.
            SaveData(p_lstMsg, filePath.Name);
            File.WriteAllBytes(p_filePath, m_data);
        }

        public void SaveFileInIso(List<string> p_lstMsg, string p_fileName, string p_isoPath)
        {
            SaveData(p_lstMsg, p_fileName);

            CUpdateManager manager = new CUpdateManager(p_isoPath);
            manager.UpdateFile(p_fileName, m_data);
        }
        #endregion
    }
}
