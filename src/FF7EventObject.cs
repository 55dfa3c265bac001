/*
 * Base class for script events: each object holds an opcode, a byte size taken from a static
 * opcode table, the raw Data bytes and a Params dictionary of named values. Subclasses override
 * DecodeData (Data to Params) and EncodeData (Params to Data) using the little-endian DecodeOper
 * and EncodeOper helpers. Static state is shared by all events: the counter that numbers them, the
 * list of events not attached to a script, and a cache of variable display names that
 * DecodeVariable fills and GetParserVariable searches in reverse, so a name can only be looked up
 * after it has been produced. ToStringRuntime renders either an XML display template or a hex
 * dump, and ToStringDebug adds id, address, flags and jump target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Text.RegularExpressions;
using System.Reflection;

namespace soldier
{
    public class FF7EventObject
    {
        // Used for debug purpose
        internal static ushort m_seq = 0;
        /// <summary>
        /// Every object built through the private constructor is appended here; a clone is appended
        /// only when its source has no script, and nothing in this class removes entries.
        /// </summary>
        private static CEventList m_listEventsAlone = new CEventList();

        // Names table
        private static Dictionary<StrVariables, string> m_parserVariables = new Dictionary<StrVariables, string>();

        // Evt size table
        private static Dictionary<ushort, ushort> m_sizeTable = new Dictionary<ushort, ushort>()
        {
            { 0x00,   1 },
            { 0x01,   3 },
            { 0x02,   3 },
            { 0x03,   3 },
            { 0x04,   3 },
            { 0x05,   3 },
            { 0x06,   3 },
            { 0x07,   2 },
            { 0x08,   2 },
            { 0x09,  15 },
            { 0x0A,   6 },
            { 0x0B,   6 },
            { 0x0C,   3 },
            { 0x0D,   1 },
            { 0x0E,   2 },
            { 0x0FF5, 3 },
            { 0x0FF6, 6 },
            { 0x0FF7, 4 },
            { 0x0FF8, 4 },
            { 0x0FF9, 2 },
            { 0x0FFA, 2 },
            { 0x0FFB, 3 },
            { 0x0FFC, 3 },
            { 0x0FFD, 4 },
            { 0x0FFE, 2 },
            { 0x0FFF, 2 },
            { 0x10,   2 },
            { 0x11,   3 },
            { 0x12,   2 },
            { 0x13,   3 },
            { 0x14,   6 },
            { 0x15,   7 },
            { 0x16,   8 },
            { 0x17,   9 },
            { 0x18,   8 },
            { 0x19,   9 },
            { 0x1A,   1 },
            { 0x1B,   1 },
            { 0x1C,   1 },
            { 0x1D,   1 },
            { 0x1E,   1 },
            { 0x1F,   1 },
            { 0x20,  11 },
            { 0x21,   2 },
            { 0x22,   5 },
            { 0x23,   3 },
            { 0x24,   3 },
            { 0x25,   9 },
            { 0x26,   2 },
            { 0x27,   2 },
            { 0x2801, 4 },
            { 0x29,   1 },
            { 0x2A,   2 },
            { 0x2B,   2 },
            { 0x2C,   5 },
            { 0x2D,   7 },
            { 0x2E,   2 },
            { 0x2F,  10 },
            { 0x30,   4 },
            { 0x31,   4 },
            { 0x32,   4 },
            { 0x33,   2 },
            { 0x34,   2 },
            { 0x35,   4 },
            { 0x36,   5 },
            { 0x37,   8 },
            { 0x38,   6 },
            { 0x39,   6 },
            { 0x3A,   6 },
            { 0x3B,   4 },
            { 0x3C,   1 },
            { 0x3D,   1 },
            { 0x3E,   1 },
            { 0x3F,   1 },
            { 0x40,   3 },
            { 0x41,   5 },
            { 0x42,   6 },
            { 0x43,   2 },
            { 0x44,   1 },
            { 0x45,   5 },
            { 0x46,   1 },
            { 0x47,   5 },
            { 0x48,   7 },
            { 0x49,   4 },
            { 0x4A,   2 },
            { 0x4B,   2 },
            { 0x4C,   1 },
            { 0x4D,   5 },
            { 0x4E,   1 },
            { 0x4F,   5 },
            { 0x50,  10 },
            { 0x51,   6 },
            { 0x52,   4 },
            { 0x53,   2 },
            { 0x54,   2 },
            { 0x55,   3 },
            { 0x56,   7 },
            { 0x57,   7 },
            { 0x58,   5 },
            { 0x59,   5 },
            { 0x5A,   5 },
            { 0x5B,   7 },
            { 0x5C,   8 },
            { 0x5D,  10 },
            { 0x5E,   8 },
            { 0x5F,   1 },
            { 0x60,  10 },
            { 0x61,   2 },
            { 0x62,   5 },
            { 0x63,   6 },
            { 0x64,   6 },
            { 0x65,   1 },
            { 0x66,   9 },
            { 0x67,   1 },
            { 0x68,   9 },
            { 0x69,   2 },
            { 0x6A,   7 },
            { 0x6B,   9 },
            { 0x6C,   1 },
            { 0x6D,   4 },
            { 0x6E,   3 },
            { 0x6F,   6 },
            { 0x70,   4 },
            { 0x71,   2 },
            { 0x72,   3 },
            { 0x73,   4 },
            { 0x74,   4 },
            { 0x75,   8 },
            { 0x76,   4 },
            { 0x77,   5 },
            { 0x78,   4 },
            { 0x79,   5 },
            { 0x7A,   3 },
            { 0x7B,   3 },
            { 0x7C,   3 },
            { 0x7D,   3 },
            { 0x7E,   2 },
            { 0x7F,   3 },
            { 0x80,   4 },
            { 0x81,   5 },
            { 0x82,   4 },
            { 0x83,   4 },
            { 0x84,   4 },
            { 0x85,   4 },
            { 0x86,   5 },
            { 0x87,   4 },
            { 0x88,   5 },
            { 0x89,   4 },
            { 0x8A,   5 },
            { 0x8B,   4 },
            { 0x8C,   5 },
            { 0x8D,   4 },
            { 0x8E,   5 },
            { 0x8F,   4 },
            { 0x90,   5 },
            { 0x91,   4 },
            { 0x92,   5 },
            { 0x93,   4 },
            { 0x94,   5 },
            { 0x95,   3 },
            { 0x96,   3 },
            { 0x97,   3 },
            { 0x98,   3 },
            { 0x99,   3 },
            { 0x9A,   4 },
            { 0x9B,   5 },
            { 0x9C,   6 },
            { 0x9D,   7 },
            { 0x9E,   7 },
            { 0x9F,  11 },
            { 0xA0,   2 },
            { 0xA1,   2 },
            { 0xA2,   3 },
            { 0xA3,   3 },
            { 0xA4,   2 },
            { 0xA5,  11 },
            { 0xA6,   9 },
            { 0xA7,   9 },
            { 0xA8,   6 },
            { 0xA9,   6 },
            { 0xAA,   2 },
            { 0xAB,   4 },
            { 0xAC,   1 },
            { 0xAD,   6 },
            { 0xAE,   3 },
            { 0xAF,   3 },
            { 0xB0,   5 },
            { 0xB1,   5 },
            { 0xB2,   4 },
            { 0xB3,   3 },
            { 0xB4,   6 },
            { 0xB5,   6 },
            { 0xB6,   2 },
            { 0xB7,   4 },
            { 0xB8,   5 },
            { 0xB9,   4 },
            { 0xBA,   3 },
            { 0xBB,   5 },
            { 0xBC,   5 },
            { 0xBD,   4 },
            { 0xBE,   1 },
            { 0xBF,   2 },
            { 0xC0,  11 },
            { 0xC1,   8 },
            { 0xC2,  15 },
            { 0xC3,  12 },
            { 0xC4,   1 },
            { 0xC5,   3 },
            { 0xC6,   3 },
            { 0xC7,   2 },
            { 0xC8,   2 },
            { 0xC9,   2 },
            { 0xCA,   4 },
            { 0xCB,   3 },
            { 0xCC,   3 },
            { 0xCD,   3 },
            { 0xCE,   2 },
            { 0xCF,   2 },
            { 0xD0,  13 },
            { 0xD1,   2 },
            { 0xD2,   2 },
            { 0xD3,  16 },
            { 0xD4,  10 },
            { 0xD5,  10 },
            { 0xD6,   4 },
            { 0xD7,   4 },
            { 0xD8,   3 },
            { 0xD9,   1 },
            { 0xDA,  15 },
            { 0xDB,   2 },
            { 0xDC,   4 },
            { 0xDD,   1 },
            { 0xDE,   1 },
            { 0xDF,  11 },
            { 0xE0,   4 },
            { 0xE1,   4 },
            { 0xE2,   3 },
            { 0xE3,   3 },
            { 0xE4,   3 },
            { 0xE5,   5 },
            { 0xE6,   5 },
            { 0xE7,   5 },
            { 0xE8,   7 },
            { 0xE9,  10 },
            { 0xEA,  10 },
            { 0xEB,   5 },
            { 0xEC,   5 },
            { 0xED,   8 },
            { 0xEE,   8 },
            { 0xEF,  11 },
            { 0xF0,   2 },
            { 0xF1,   5 },
            { 0xF2,  14 },
            { 0xF3,   2 },
            { 0xF4,   2 },
            { 0xF5,   2 },
            { 0xF6,   2 },
            { 0xF7,   4 },
            { 0xF8,   2 },
            { 0xF9,   1 },
            { 0xFA,   3 },
            { 0xFB,   2 },
            { 0xFC,   2 },
            { 0xFD,   6 },
            { 0xFE,   3 },
            { 0xFF,   1 },
            { 0xF001, 1 },
            { 0xF002, 1 },
        };

        public const string AFFECT_OUT = ":=";
        public const string AFFECT_IN = "=>";

        /// <summary>
        /// Numeric opcode; also the key into the static size table and the code matched against the
        /// XML event table.
        /// </summary>
        private eventOpCodes _opCode;
        /// <summary>
        /// Total encoded length in bytes, opcode included; ToStringRuntime dumps exactly this many
        /// bytes of Data.
        /// </summary>
        private UInt16 _size;
        private byte[] _data;
        private UInt16 _id;
        /// <summary>
        /// Printed by ToStringDebug as a comma-separated list; clones start with an empty list
        /// rather than a copy.
        /// </summary>
        private List<Int64> _flags;
        /// <summary>
        /// Named decoded values, stored as long; typed subclass properties cast them on read,
        /// truncating to their own width.
        /// </summary>
        private Dictionary<string, long> _params;
        /// <summary>
        /// Owning script; null means the event is standalone, which changes ToStringDebug output
        /// and clone registration.
        /// </summary>
        private CEventList _script;
        private eventFlowTypes _type;


        /// <summary>
        /// Every constructor path ends here except the clone constructor, so each new event gets
        /// the next Id and is registered as standalone, with GENERIC opcode, zero size and BASE
        /// flow type until a derived constructor overrides them.
        /// </summary>
        private FF7EventObject()
        {
            _opCode = eventOpCodes.EVT_GENERIC;
            _size = 0;
            _flags = new List<Int64>();
            // Pre-increment, so the first event created gets Id 1.
            _id = ++m_seq;
            _params = new Dictionary<string, long>();
            m_listEventsAlone.Add(this);
            _type = eventFlowTypes.BASE;
        }
        /// <summary>
        /// Passes size 0, so the opcode must appear in the size table or the next constructor
        /// throws.
        /// </summary>
        protected FF7EventObject(eventOpCodes pOpCode)
            : this(pOpCode, (UInt16)0)
        {
        }
        protected FF7EventObject(eventOpCodes pOpCode, UInt16 pSize)
            : this()
        {
            OpCode = pOpCode;
            // The table entry wins over pSize; pSize is used only for opcodes absent from the
            // table, keyed by the opcode cast to ushort, so entries wider than one byte must equal
            // the enum's numeric value. An opcode absent from the table with pSize 0 gives Size 0
            // and the throw below.
            Size = (m_sizeTable.ContainsKey((ushort)OpCode)) ? m_sizeTable[(ushort)OpCode] : pSize;
            if (Size == 0) throw new FF7Exception(String.Format("Unknown event <{0:X}> (size is empty) !", OpCode));

            // Zero-filled buffer of the final size; Data[0] holds the opcode only once a subclass
            // EncodeData writes it.
            Data = new byte[Size];
        }

        // Used for clone !!!
        protected FF7EventObject(FF7EventObject pEvent)
        {
            // Params and Data are assigned by reference, so the clone and its source share the
            // same dictionary and byte array and edits through one show in the other; Flags gets a
            // fresh empty list and Id a new number.
            _opCode = pEvent._opCode;
            _size = pEvent._size;
            _flags = new List<Int64>();
            _id = ++m_seq;
            _params = pEvent._params;
            _script = pEvent._script;
            // A clone of a standalone event is standalone too; a clone of a scripted event keeps
            // the script reference but is not added to EventsAlone.
            if (pEvent._script == null) m_listEventsAlone.Add(this);
            _type = pEvent._type;
            _data = pEvent._data;
        }

        public eventOpCodes OpCode { get { return _opCode; } protected internal set { _opCode = value; } }
        public UInt16 Size { get { return _size; } protected internal set { _size = value; } }
        public Byte[] Data { get { return _data; } set { _data = value; } }
        public UInt16 Id { get { return _id; } }
        public static CEventList EventsAlone { get { return m_listEventsAlone; } }
        public List<Int64> Flags { get { return _flags; } set { _flags = value; } }
        public Dictionary<string, Int64> Params { get { return _params; } set { _params = value; } }
        public CEventList CurrentScript { get { return _script; } set { _script = value; } }
        public eventFlowTypes EventType { get { return _type; } set { _type = value; } }
        /// <summary>
        /// True for FF7EventObjectFlow and any class derived from it, which is what lets
        /// ToStringDebug cast to it safely.
        /// </summary>
        public bool HasJump { get { return IsType(typeof(FF7EventObjectFlow)); } }


        /// <summary>
        /// Writes the low bytes of pValue little-endian: Z_BYTE gives 1 byte, Z_WORD 2, Z_DWRD 4;
        /// e.g. 0x1234 as Z_WORD gives [0x34, 0x12]. Higher bits are dropped, and any other zlen
        /// returns an empty list.
        /// </summary>
        protected List<byte> EncodeOper(Int64 pValue, zlen pSize, bool pSign = false)
        {
            List<byte> retVal = new List<byte>();
            switch (pSize)
            {
                case zlen.Z_BYTE:
                    retVal.Add((Byte)pValue);
                    break;
                case zlen.Z_WORD:
                    // For negative values the remainder is negative, but the unchecked byte cast
                    // keeps the low eight bits, so -1 still yields 0xFF.
                    retVal.Add((byte)(pValue % 0x100));
                    retVal.Add((byte)(pValue >> 8));
                    break;
                case zlen.Z_DWRD:
                    retVal.Add((byte)(pValue % 0x100));
                    retVal.Add((byte)((pValue & (0xFF * 0x100)) >> 8));
                    retVal.Add((byte)((pValue & (0xFF * 0x10000)) >> 16));
                    // 0xFFL makes this mask a long; as int, 0xFF * 0x1000000 would exceed
                    // Int32.MaxValue.
                    retVal.Add((byte)((pValue & (0xFFL * 0x1000000)) >> 24));
                    break;
            }
            return retVal;
        }
        /// <summary>
        /// Reads 1, 2 or 4 bytes little-endian starting at pAdr; pSign casts through the signed
        /// type so the top bit extends. Example: bytes FE FF as Z_WORD give 65534 unsigned and -2
        /// signed. Reading past the end of pMem throws.
        /// </summary>
        protected Int64 DecodeOper(byte[] pMem, ushort pAdr, zlen pSize, bool pSign = false)
        {
            if (pSign)
            {
                switch (pSize)
                {
                    case zlen.Z_BYTE:
                        return (Int64)(sbyte)pMem[pAdr];
                    case zlen.Z_WORD:
                        return (Int64)(Int16)(pMem[pAdr] + pMem[pAdr + 1] * 256);
                    case zlen.Z_DWRD:
                        return (Int64)(Int32)(pMem[pAdr] + pMem[pAdr + 1] * 256 + pMem[pAdr + 2] * 65536 + pMem[pAdr + 3] * 16777216);
                    default:
                        throw new Exception(String.Format("[decodeOper] Taille de valeur non supportée: {0}", pSize));
                }
            }
            else
            {
                switch (pSize)
                {
                    case zlen.Z_BYTE:
                        return (Int64)pMem[pAdr];
                    case zlen.Z_WORD:
                        return (Int64)(UInt16)(pMem[pAdr] + pMem[pAdr + 1] * 256);
                    case zlen.Z_DWRD:
                        return (Int64)(UInt32)(pMem[pAdr] + pMem[pAdr + 1] * 256 + pMem[pAdr + 2] * 65536 + pMem[pAdr + 3] * 16777216);
                    default:
                        throw new Exception(String.Format("[decodeOper] Taille de valeur non supportée: {0}", pSize));
                }
            }
        }
        /// <summary>
        /// Formats a parameter as text: a FIELD-bank value is a literal number, shown negative when
        /// pSign is set and its top bit for pSize is on; any other bank is a variable and goes
        /// through DecodeVariable.
        /// </summary>
        public static string DecodeParamValue(StrVariables pVar, zlen pSize, bool pSign)
        {
            if (pVar.Bank == eventBanks.FIELD)
            {
                if (pSign)
                {
                    switch (pSize)
                    {
                        case zlen.Z_BYTE:
                            // Example: address 0x80 as signed Z_BYTE casts to -128, negation gives
                            // 128, and the text is "-128"; 0x7F stays positive and falls through
                            // to "127".
                            if ((sbyte)pVar.Address < 0) return String.Format("-{0}", (UInt32)(-(sbyte)pVar.Address & 0xFF));
                            break;
                        case zlen.Z_WORD:
                            if ((short)pVar.Address < 0) return String.Format("-{0}", (UInt32)(-(short)pVar.Address & 0xFFFF));
                            break;
                        case zlen.Z_DWRD:
                            if ((int)pVar.Address < 0) return String.Format("-{0}", (UInt32)(-(int)pVar.Address & 0xFFFFFFFF));
                            break;
                    }
                }
                return String.Format("{0}", pVar.Address);
            }
            else
                return String.Format(DecodeVariable(pVar));
        }
        /// <summary>
        /// Turns a variable into display text. FIELD-bank values are literals, printed as a number
        /// or as members of the enum named by ValueType; other banks get a cached "$" name built
        /// from bank tag and address.
        /// </summary>
        public static string DecodeVariable(StrVariables pVar)
        {
            if (pVar.Bank == eventBanks.FIELD)
            {
                switch (pVar.ValueType)
                {
                    case eValueType.PRIMITIVE:
                        return pVar.Address.ToString();
                    default:
                        string l_name = "";
                        // The enum type is resolved by name inside the soldier namespace; if no
                        // such type exists, objType is null and Enum.IsDefined throws.
                        Type objType = Type.GetType("soldier." + pVar.ValueType.ToString());
                        // The uint casts here and in the loop require the enum to have a uint
                        // underlying type; Enum.IsDefined throws on a value of another type.
                        if (Enum.IsDefined(objType, (uint)pVar.Address)) l_name =  objType.Name + "." + Enum.GetName(objType, pVar.Address);
                        else
                        {
                            l_name = "";
                            // Not a single member, so the value is read as a bit set: every member
                            // sharing a bit with it is listed, e.g. 5 with members 1 and 4 gives
                            // "T.A | T.B". A member equal to 0 never matches, and no match at all
                            // throws.
                            foreach (uint item in Enum.GetValues(objType))
                            {
                                if ((uint.Parse(pVar.Address.ToString()) & item) > 0) l_name += objType.Name + "." + Enum.Parse(objType, item.ToString()) + " | ";
                            }
                            if (String.IsNullOrEmpty(l_name)) throw new FF7Exception("Bad enum");
                            else l_name = l_name.Remove(l_name.LastIndexOf(" | "), 3);
                        }
                        return l_name;
                }
            }
            else
            {
                if(!m_parserVariables.ContainsKey(pVar))
                {
                    // At least two upper-case hex digits, so bank GBYTE1 with address 0x1A becomes
                    // "$GB11A"; any bank not listed throws.
                    string fmt = "{0:X2}";
                    switch (pVar.Bank)
                    {
                        case eventBanks.GBYTE1:
                            fmt = "$GB1" + fmt;
                            break;
                        case eventBanks.GWORD2:
                            fmt = "$GW2" + fmt;
                            break;
                        case eventBanks.GBYTE3:
                            fmt = "$GB3" + fmt;
                            break;
                        case eventBanks.GWORD4:
                            fmt = "$GW4" + fmt;
                            break;
                        case eventBanks.LBYTE5:
                            fmt = "$LB5" + fmt;
                            break;
                        case eventBanks.LWORD6:
                            fmt = "$LW6" + fmt;
                            break;
                        case eventBanks.GWORD7:
                            fmt = "$GW7" + fmt;
                            break;
                        case eventBanks.GBYTEB:
                            fmt = "$GBB" + fmt;
                            break;
                        case eventBanks.GWORDC:
                            fmt = "$GWC" + fmt;
                            break;
                        case eventBanks.GBYTED:
                            fmt = "$GBD" + fmt;
                            break;
                        case eventBanks.GWORDE:
                            fmt = "$GWE" + fmt;
                            break;
                        case eventBanks.GBYTEF:
                            fmt = "$GBF" + fmt;
                            break;
                        default:
                            throw new Exception(String.Format("[decodeBank] Banque inconnue: {0:X}", pVar.Bank));
                    }
                    // Added only after the ContainsKey check above, so each variable is formatted
                    // once and later calls return the cached text.
                    m_parserVariables.Add(pVar, String.Format(fmt, pVar.Address));
                }
                return m_parserVariables[pVar];
            }
        }
        /// <summary>
        /// Builds infix text for a condition from two already formatted operands; BIT and NOT_BIT
        /// render as an index, "a[3]" or "not a[3]". Any condition not listed throws.
        /// </summary>
        public static string DecodeCondition(string pOpe1, string pOpe2, eventConditions pCond)
        {
            switch (pCond)
            {
                case eventConditions.EQUAL:
                    return String.Format("{0} == {1}", pOpe1, pOpe2);
                case eventConditions.INEQUAL:
                    return String.Format("{0} != {1}", pOpe1, pOpe2);
                case eventConditions.GREATER:
                    return String.Format("{0} > {1}", pOpe1, pOpe2);
                case eventConditions.LOWER:
                    return String.Format("{0} < {1}", pOpe1, pOpe2);
                case eventConditions.GREATER_OR_EQUAL:
                    return String.Format("{0} >= {1}", pOpe1, pOpe2);
                case eventConditions.LOWER_OR_EQUAL:
                    return String.Format("{0} <= {1}", pOpe1, pOpe2);
                case eventConditions.AND:
                    return String.Format("{0} & {1}", pOpe1, pOpe2);
                case eventConditions.XOR:
                    return String.Format("{0} ^ {1}", pOpe1, pOpe2);
                case eventConditions.OR:
                    return String.Format("{0} | {1}", pOpe1, pOpe2);
                case eventConditions.BIT:
                    try
                    {
                        // Convert.ToByte normalises numeric text, e.g. "07" becomes 7; text that
                        // is not a number throws FormatException and the operand is used as it
                        // stands.
                        return String.Format("{0}[{1}]", pOpe1, Convert.ToByte(pOpe2));
                    }
                    catch (System.FormatException) { return String.Format("{0}[{1}]", pOpe1, pOpe2); }

                case eventConditions.NOT_BIT:
                    try
                    {
                        return String.Format("not {0}[{1}]", pOpe1, Convert.ToByte(pOpe2));
                    }
                    catch (System.FormatException) { return String.Format("not {0}[{1}]", pOpe1, pOpe2); }
                default:
                    throw new Exception(String.Format("[DecodeCondition] Condition inconnue: {0:X}", pCond));
            }
        }
        /// <summary>
        /// Compares the runtime type, then each base type down to but not including FF7EventObject,
        /// with pType; interfaces are not considered.
        /// </summary>
        public bool IsType(Type pType)
        {
            if (this.GetType() == pType) return true;
            else
            {
                for (Type curType = this.GetType(); curType != typeof(FF7EventObject); curType = curType.BaseType)
                {
                    if (curType == pType) return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Reverse lookup in the name cache, scanning every entry; only names that DecodeVariable
        /// has already produced for non-FIELD banks can be found, any other name throws.
        /// </summary>
        public static StrVariables GetParserVariable(string pName)
        {
            if (!m_parserVariables.ContainsValue(pName)) throw new FF7Exception(String.Format("Unknown variable <{0}>", pName));
            return (from k in m_parserVariables where k.Value == pName select k.Key).First<StrVariables>();
        }
        /// <summary>
        /// Converts a boxed enum member or numeric field to uint when the underlying type is UInt16
        /// or UInt32; any other underlying type yields 0, so no flag test in ToStringRuntime can
        /// match for it.
        /// </summary>
        private uint Enum2Underlying(object pObject, System.Type pType)
        {
            switch (pType.FullName)
            {
                case "System.UInt16":
                    return Convert.ToUInt16(pObject);
                case "System.UInt32":
                    return Convert.ToUInt32(pObject);
            }
            return 0;
        }
        /// <summary>
        /// Must be overridden by each event class that is decoded; the base version always throws.
        /// </summary>
        internal virtual void DecodeData()
        {
            throw new FF7Exception(String.Format("DecodeData not implemented for event {0} !", this.OpCode));
        }
        internal virtual void EncodeData()
        {
            throw new FF7Exception(String.Format("EncodeData not implemented for event {0} !", this.OpCode));
        }
        /// <summary>
        /// DecodeFlow, EncodeFlow and OnRemove are empty hooks, so classes that need no flow
        /// handling inherit a no-op.
        /// </summary>
        internal virtual void DecodeFlow()
        {
        }
        internal virtual void EncodeFlow()
        {
        }
        internal virtual void OnRemove()
        {
        }

        public string ToStringRuntime(Boolean pGeneric)
        {
            // Finds the event-table row whose "code" attribute, parsed as hex, equals this opcode
            // and which also has a "display" attribute; with no such row, l_op is null and the hex
            // dump below is used.
            XmlElement l_op = CResourceManager.EventTable.Find(
                delegate(XmlElement pMatch) { return pMatch.HasAttribute("code") && pMatch.HasAttribute("display") && Convert.ToUInt16(pMatch.Attributes["code"].Value, 16) == (int)this.OpCode; }
            );

            // The template is used only when the caller did not ask for generic output, a row
            // exists and this object is not an EVT_GENERIC.
            if (!pGeneric && l_op != null && !IsType(typeof(soldier.Events.EVT_GENERIC)))
            {
                string str = l_op.Attributes["display"].Value; // Gets the display format
                Regex regEx = new Regex(@"\{([0-9a-zA-Z_]+)\}", RegexOptions.IgnoreCase); // {xxx} will be captured
                MatchCollection mc = regEx.Matches(str);
                foreach (Match m in mc)
                {
                    // Each placeholder must name a public property of the runtime class, e.g.
                    // {IdWindow} on EVT_ASK; an unknown name leaves curProp null and GetValue
                    // fails.
                    PropertyInfo curProp = this.GetType().GetProperty(m.Groups[1].Value);
                    object val = curProp.GetValue(this, null);
                    string newVal = null;

                    // Formatting is chosen by the value's type: variables by name, booleans in
                    // lower case, enums as Type.Member or a bit list, and anything else by
                    // ToString.
                    if (val.GetType() == typeof(StrVariables))
                    {
                        newVal = FF7EventObject.DecodeVariable((StrVariables)val);
                    }
                    else if (val.GetType() == typeof(Boolean))
                    {
                        newVal = val.ToString().ToLower();
                    }
                    // Is the value an enum and defined in this enum
                    else if (val.GetType().IsEnum && Enum.IsDefined(val.GetType(), val))
                    {
                        newVal = val.GetType().Name + "." + val;
                    }
                    // Is the value an enum combinaison?
                    else if (val.GetType().IsEnum && !Enum.IsDefined(val.GetType(), val))
                    {
                        // Undefined enum values are decomposed into flags only for enum types
                        // whose name is a member of EnumsMultiples; for any other enum this
                        // throws.
                        if (!Enum.IsDefined(typeof(EnumsMultiples), val.GetType().Name))
                            throw new Exception(String.Format("Unknown value <{0}> for Property <{1}> of type <{2}> ({3})", val.ToString(), curProp.Name, val.GetType().Name, OpCode));
                        else
                        {
                            System.Type enumType = Enum.GetUnderlyingType(val.GetType());

                            // On teste tous les champs
                            newVal = "";
                            foreach (object item in Enum.GetValues(val.GetType()))
                            {
                                // A member equal to the underlying type's MaxValue is tested only
                                // while nothing has matched; since Enum.GetValues sorts members by
                                // value, it comes last and is skipped whenever a smaller member
                                // already matched.
                                if (String.IsNullOrEmpty(newVal) || (Enum2Underlying(item, enumType) != Enum2Underlying(enumType.GetField("MaxValue").GetValue(this), enumType)))
                                {
                                    if ((uint.Parse(val.ToString()) & Enum2Underlying(item, enumType)) > 0)
                                    {
                                        newVal += val.GetType().Name + "." + Enum.Parse(val.GetType(), item.ToString()) + " | ";
                                    }
                                }
                            }
                            if (String.IsNullOrEmpty(newVal)) throw new FF7Exception("Bad enum");
                            else newVal = newVal.Remove(newVal.LastIndexOf(" | "), 3);
                        }
                    }
                    else
                    {
                        newVal = val.ToString();
                    }
                    // Replaces every occurrence of this placeholder, so a name repeated in the
                    // template is filled consistently.
                    str = str.Replace("{" + m.Groups[1].Value + "}", newVal.ToString()); // Replace "{xxx}" by property value
                }
                return str;
            }
            else
            {
                // With no Data, the opcode name stands in; otherwise only the first byte is used
                // to name the event.
                if (Data == null || Data.Length == 0) return this.OpCode.ToString();
                else
                {
                    string retVal = ((eventOpCodes)Data[0]).ToString();
                    // Drops the first four characters of the enum name before formatting.
                    retVal = retVal.Substring(4, retVal.Length - 4); // On vire "EVT_" ...
                    // With Size 3 and Data {op, 0x01, 0x02} the result is "NAME [0xop]( 0x01, 0x02
                    // )"; the loop reads up to Data[Size - 1], so Data must hold at least Size
                    // bytes.
                    retVal = String.Format("{1} [0x{0:X2}]", Data[0], retVal);
                    if (Size > 1)
                    {
                        retVal += String.Format("( 0x{0:X2}", Data[1]);
                        for (int i = 0; i < (this.Size - 2); i++)
                        {
                            retVal += String.Format(", 0x{0:X2}", Data[i + 2]);
                        }
                        retVal += " )";
                    }
                    return retVal;
                }
            }
        }
        /// <summary>
        /// Virtual so a subclass can replace the default, template-based text.
        /// </summary>
        public virtual string ToStringRuntime()
        {
            return this.ToStringRuntime(false);
        }

        /// <summary>
        /// Returns debug string : <num. event>: <opcode> <type> <flags> <params>
        /// </summary>
        public string ToStringDebug()
        {
            // A standalone event has no address, so only its runtime text is shown.
            string retVal = "";
            if (this.CurrentScript == null) retVal = this.ToStringRuntime();
            else
            {
                retVal = "N°" + this.Id.ToString();
                // The address comes from the owning script's AddressOf for this Id.
                retVal += "-@" + this.CurrentScript.AddressOf(Id).ToString();
                string l_flags = "";
                foreach (Int64 curFlag in this.Flags)
                {
                    l_flags += curFlag + ",";
                }
                // The trailing comma is cut only when at least one flag was written, e.g. flags 1
                // and 2 give " [1,2]".
                if (l_flags.Length > 0)
                {
                    l_flags = l_flags.Substring(0, l_flags.Length - 1);
                    retVal += " [" + l_flags + "]";
                }

                // With no decoded params the template cannot be filled, so the opcode name is
                // printed instead.
                if (Params.Count > 0) retVal += ": " + this.ToStringRuntime();
                else retVal += ": " + this.OpCode.ToString();
                
                // Jump info
                if (this.HasJump)
                {
                    // Flow events print either "goto LEnd" when JumpToEnd is set or "goto event"
                    // followed by their Jump value.
                    retVal += "  goto " + ((((FF7EventObjectFlow)this).JumpToEnd) ? "LEnd" : "event " + ((FF7EventObjectFlow)this).Jump.ToString());
                }
            }
            return retVal;
        }

        /// <summary>
        /// Debugger displays and string conversions of an event therefore show the debug form.
        /// </summary>
        public override string ToString()
        {
            return ToStringDebug();
        }
    }
}
