/*
 * Field-script event classes that each map a fixed byte layout to named entries in the inherited
 * Params collection. DecodeData clears Params and fills it from Data, the typed properties read
 * and write those entries, and EncodeData rebuilds Data from them. Decoding or the setters must
 * therefore fill Params before the getters or EncodeData are used. Variable operands are kept as a
 * bank number plus an address, read with DecodeOper and written with EncodeOper at byte width.
 * EVT_FADE packs two of its banks into the two nibbles of one byte.
 */
using soldier;
using System;
using System.Collections.Generic;
using System.Linq;

namespace soldier.Events
{
    /// <summary>
    /// Adds nothing beyond binding its opcode to the FF7EventAnim1 behaviour.
    /// </summary>
    public class EVT_ANIMi1 : FF7EventAnim1
    {
        public EVT_ANIMi1() : base(eventOpCodes.EVT_ANIMi1)
        {
        }
    }
    /// <summary>
    /// Layout: opcode, bank byte, then one byte-width operand decoded from offset 2.
    /// </summary>
    public class EVT_SLIDR : FF7EventObject
    {
        public EVT_SLIDR() : base(eventOpCodes.EVT_SLIDR)
        {
        }
        /// <summary>
        /// The getter builds a new StrVariables from the stored numbers on each call, so changing
        /// the returned object leaves Params unchanged; assign the property to store a change.
        /// </summary>
        public StrVariables Range
        {
            get
            {
                return new StrVariables((eventBanks)Params["BankS"], Params["ValueS"]);
            }
            set
            {
                Params["BankS"] = (long)value.Bank;
                Params["ValueS"] = value.Address;
            }
        }
        internal override void DecodeData()
        {
            Params.Clear();
            Params.Add("BankS", (long)Data[1]);
            Params.Add("ValueS", DecodeOper(Data, 2, zlen.Z_BYTE, false));
        }
        /// <summary>
        /// The Size-byte array is replaced by the list contents, so the final length is two plus
        /// whatever EncodeOper returns for the address.
        /// </summary>
        internal override void EncodeData()
        {
            Data = new byte[Size];
            List<byte> lDatas = new List<byte>();
            lDatas.Add((byte)OpCode);
            lDatas.Add((byte)Range.Bank);
            lDatas.AddRange(EncodeOper(Range.Address, zlen.Z_BYTE, false));
            Data = lDatas.ToArray();
        }
    }
    /// <summary>
    /// On/off event stored as opcode plus one switch byte.
    /// </summary>
    public class EVT_LINON : FF7EventObject
    {
        public EVT_LINON() : base(eventOpCodes.EVT_LINON)
        {
        }
        /// <summary>
        /// Decoding keeps the raw byte, so a stored 2 reads as false here but is re-encoded as 2;
        /// only the setter narrows the value to 0 or 1.
        /// </summary>
        public bool Switch
        {
            get
            {
                return Params["Switch"] == 0x1;
            }
            set
            {
                Params["Switch"] = (value) ? 0x1L : 0x0L;
            }
        }
        internal override void DecodeData()
        {
            Params.Clear();
            Params.Add("Switch", (long)Data[1]);
        }
        internal override void EncodeData()
        {
            Data = new byte[Size];
            Data[0] = (byte)OpCode;
            Data[1] = (byte)Params["Switch"];
        }
    }
    /// <summary>
    /// Same layout as EVT_SLIDR: opcode, bank byte, then one byte-width operand at offset 2, stored
    /// under "Bank" and "Value".
    /// </summary>
    public class EVT_MVIEF : FF7EventObject
    {
        public EVT_MVIEF() : base(eventOpCodes.EVT_MVIEF)
        {
        }
        public StrVariables CurrentMovieFrame
        {
            get
            {
                return new StrVariables((eventBanks)Params["Bank"], Params["Value"]);
            }
            set
            {
                Params["Bank"] = (long)value.Bank;
                Params["Value"] = value.Address;
            }
        }
        internal override void DecodeData()
        {
            Params.Clear();
            Params.Add("Bank", (long)Data[1]);
            Params.Add("Value", DecodeOper(Data, 2, zlen.Z_BYTE, false));
        }
        internal override void EncodeData()
        {
            Data = new byte[Size];
            List<byte> lDatas = new List<byte>();
            lDatas.Add((byte)OpCode);
            lDatas.Add((byte)CurrentMovieFrame.Bank);
            lDatas.AddRange(EncodeOper(CurrentMovieFrame.Address, zlen.Z_BYTE, false));
            Data = lDatas.ToArray();
        }
    }
    /// <summary>
    /// Fade event with three colour operands, each a bank plus a byte-width value, followed by
    /// speed, type and adjust bytes.
    /// </summary>
    public class EVT_FADE : FF7EventObject
    {
        public EVT_FADE() : base(eventOpCodes.EVT_FADE)
        {
        }
        public StrVariables Red
        {
            get
            {
                return new StrVariables((eventBanks)Params["BankR"], Params["ValueR"]);
            }
            set
            {
                Params["BankR"] = (long)value.Bank;
                Params["ValueR"] = value.Address;
            }
        }
        public StrVariables Green
        {
            get
            {
                return new StrVariables((eventBanks)Params["BankG"], Params["ValueG"]);
            }
            set
            {
                Params["BankG"] = (long)value.Bank;
                Params["ValueG"] = value.Address;
            }
        }
        public StrVariables Blue
        {
            get
            {
                return new StrVariables((eventBanks)Params["BankB"], Params["ValueB"]);
            }
            set
            {
                Params["BankB"] = (long)value.Bank;
                Params["ValueB"] = value.Address;
            }
        }
        public byte Speed
        {
            get
            {
                return (byte)Params["Speed"];
            }
            set
            {
                Params["Speed"] = (long)value;
            }
        }
        public FadeType TypeId
        {
            get
            {
                return (FadeType)Params["Type"];
            }
            set
            {
                Params["Type"] = (long)value;
            }
        }
        public byte Adjust
        {
            get
            {
                return (byte)Params["Adjust"];
            }
            set
            {
                Params["Adjust"] = (long)value;
            }
        }
        /// <summary>
        /// Byte layout: 1 holds the red and green banks, 2 the blue bank, 3 to 5 the red, green and
        /// blue values, and 6 to 8 Speed, Type and Adjust.
        /// </summary>
        internal override void DecodeData()
        {
            Params.Clear();
            // High nibble is red and low nibble is green, so Data[1] = 0x21 gives BankR 2 and
            // BankG 1.
            Params.Add("BankR", (long)(Data[1] >> 4));
            Params.Add("BankG", (long)(Data[1] & 15));
            Params.Add("BankB", (long)Data[2]);
            Params.Add("ValueR", DecodeOper(Data, 3, zlen.Z_BYTE, false));
            Params.Add("ValueG", DecodeOper(Data, 4, zlen.Z_BYTE, false));
            Params.Add("ValueB", DecodeOper(Data, 5, zlen.Z_BYTE, false));
            Params.Add("Speed", (long)Data[6]);
            Params.Add("Type", (long)Data[7]);
            Params.Add("Adjust", (long)Data[8]);
        }
        internal override void EncodeData()
        {
            Data = new byte[Size];
            List<byte> lDatas = new List<byte>();
            lDatas.Add((byte)OpCode);
            // Red and green banks share this byte, so each must stay in 0 to 15 to round-trip; red
            // 2 with green 1 gives 0x21.
            lDatas.Add((byte)(((byte)Red.Bank << 4) + (byte)Green.Bank));
            lDatas.Add((byte)Blue.Bank);
            // DecodeData reads the three values at the fixed offsets 3, 4 and 5, so each of these
            // calls must yield one byte for Speed to land at offset 6.
            lDatas.AddRange(EncodeOper(Red.Address, zlen.Z_BYTE, false));
            lDatas.AddRange(EncodeOper(Green.Address, zlen.Z_BYTE, false));
            lDatas.AddRange(EncodeOper(Blue.Address, zlen.Z_BYTE, false));
            lDatas.Add(Speed);
            lDatas.Add((byte)TypeId);
            lDatas.Add(Adjust);
            Data = lDatas.ToArray();
        }
    }
    /// <summary>
    /// Music event stored as opcode plus one music id byte at offset 1.
    /// </summary>
    public class EVT_BMUSC : FF7EventObject
    {
        public EVT_BMUSC() : base(eventOpCodes.EVT_BMUSC)
        {
        }
        public byte MusicID
        {
            get
            {
                return (byte)Params["Music"];
            }
            set
            {
                Params["Music"] = (long)value;
            }
        }
        internal override void DecodeData()
        {
            Params.Clear();
            Params.Add("Music", (long)Data[1]);
        }
        internal override void EncodeData()
        {
            Data = new byte[Size];
            Data[0] = (byte)OpCode;
            Data[1] = MusicID;
        }
    }
}
