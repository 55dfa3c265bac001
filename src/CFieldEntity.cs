/*
 * Provides a table-driven CRC-32 checksum and an entity record that holds 32 script slots, each
 * kept both as decoded events and as raw bytes. The entity's first script decides how the other
 * slots are classified: GetScriptType looks for CHAR and LINE events in script 0 and names slots 1
 * to 6 from what it finds.
 */
using System;
using System.Collections.Generic;

namespace soldier
{
    public class Crc32 
    { 
        uint[] table; 
        /// <summary>
        /// Standard reflected CRC-32: it starts from 0xFFFFFFFF, folds each byte through the table
        /// and inverts the result. For example, the ASCII text 123456789 gives 0xCBF43926, and an
        /// empty array gives 0.
        /// </summary>
        public uint ComputeChecksum(byte[] bytes) 
        {
            uint crc = 0xffffffff;

            for (int i = 0; i < bytes.Length; ++i)
            {
                byte index = (byte)(((crc) & 0xff) ^ bytes[i]);
                crc = (uint)((crc >> 8) ^ table[index]);
            }
            
            return ~crc;
        }

        /// <summary>
        /// The four bytes come in BitConverter's host byte order.
        /// </summary>
        public byte[] ComputeChecksumBytes(byte[] bytes) 
        { 
            return BitConverter.GetBytes(ComputeChecksum(bytes)); 
        }

        /// <summary>
        /// Builds the 256-entry table: each byte value is shifted right eight times, and the
        /// polynomial is XORed in whenever the bit shifted out was 1.
        /// </summary>
        public Crc32()
        {
            // This is the official polynomial used by CRC-32
            uint poly = 0xedb88320;

            table = new uint[256];
            uint temp = 0;

            for (uint i = 0; i < table.Length; ++i)
            {
                temp = i;
                for (int j = 8; j > 0; --j)
                {
                    if ((temp & 1) == 1)
                        temp = (temp >> 1) ^ poly;
                    else
                        temp >>= 1;
                }
                table[i] = temp;
            }

        } 
    }

    public class CFieldEntity
    {
        #region Private members
        private string m_name;
        private CEventList[] m_scripts;
        private List<byte>[] m_datas;
        internal bool m_has_model;
        internal CFieldModel m_model;

        #endregion
        #region Public's getters and setters

        public string Name
        {
            get { return m_name; }
            set {               
                // Names longer than 8 characters are cut to their first 8; a null value throws on
                // Length.
                if (value.Length > 8)
                {
                    value = value.Substring(0, 8);
                }
                m_name = value; 
            }
        }
        public CEventList[] Scripts
        {
            get { return m_scripts; }
            set { m_scripts = value; }
        }
        public List<byte>[] ScriptData
        {
            get { return m_datas; }
        }
        public bool HasModel
        {
            get { return m_has_model; }
        }
        #endregion
        #region Constructors
        /// <summary>
        /// All 32 slots start empty except slot 0, which holds one RET event and a single zero byte
        /// in its raw data.
        /// </summary>
        public CFieldEntity()
        {
            m_name = "";
            m_has_model = false;
            m_scripts = new CEventList[32];
            m_datas = new List<byte>[32];

            for (int i = 0; i < 32; i++)
            {
                m_scripts[i] = new CEventList();
                m_datas[i] = new List<byte>();
                if (i == 0)
                {
                    m_scripts[i].Add(new Events.EVT_RET());
                    m_datas[i].Add(0x00);
                }
            }
        }
        #endregion
        #region Public functions
        public eEntityType GetEntityType()
        {
            if (HasModel)
            {
                globalModelID l_id = m_model.ModelsInfos.GlobalModelId;
                return (l_id >= globalModelID.Cloud && l_id <= globalModelID.Vincent) ? (eEntityType)l_id : eEntityType.FieldModel;
            }
            return eEntityType.Unknown;

        }
        /// <summary>
        /// Slots 1 and 2 are OnTalk and OnTouch when script 0 contains a CHAR or a LINE event;
        /// slots 3 to 6 get the line types only when script 0 contains LINE. Example: with CHAR but
        /// no LINE, slot 1 is OnTalk and slot 4 is None; with LINE, slot 4 is OnLine. Every other
        /// slot is None.
        /// </summary>
        public eScriptType GetScriptType(int p_numScript)
        {
            int index_char = Scripts[0].FindIndex(0, pObj => pObj.OpCode == eventOpCodes.EVT_CHAR);
            int index_line = Scripts[0].FindIndex(0, pObj => pObj.OpCode == eventOpCodes.EVT_LINE);


            if (index_char > -1 || index_line > -1)
            {
                switch (p_numScript)
                {
                    case 1:
                        return eScriptType.OnTalk;
                    case 2:
                        return eScriptType.OnTouch;
                }
            }

            if ( index_line > -1)
            {
                switch (p_numScript)
                {
                    case 3:
                        return eScriptType.OnMiddleLine;
                    case 4:
                        return eScriptType.OnLine;
                    case 5:
                        return eScriptType.OnEnterLine;
                    case 6:
                        return eScriptType.OnLeaveLine;
                }
            }

            return eScriptType.None;
        }



        #endregion
    }
}
