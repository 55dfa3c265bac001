/*
 * Defines field-script commands that translate between raw bytes in Data, with the opcode at index
 * 0, and named long values in Params. DecodeData clears Params and fills it from fixed byte
 * offsets, and the typed properties read and write those entries. EncodeData rebuilds Data through
 * the properties, so every key must already be present, from a decode or from the setters, before
 * encoding. Several commands pack two variable banks into one byte, one in each nibble, and the
 * matching addresses follow through DecodeOper and EncodeOper. Encoding writes fields in the same
 * order and at the same offsets that decoding reads them.
 */
using System.Collections.Generic;

namespace soldier.Events
{
    /// <summary>
    /// Layout: opcode; a bank byte holding the low source's bank in the high nibble and the high
    /// source's bank in the low nibble; window id; low-source word at offset 3; high-source word at
    /// offset 5; digit count at offset 7.
    /// </summary>
    public class EVT_WNUMB : FF7EventObject
    {
        public EVT_WNUMB()
            : base(eventOpCodes.EVT_WNUMB)
        {

        }
        public byte IdWindow
        {
            get { return (byte)Params["IdWindow"]; }
            set { Params["IdWindow"] = value; }
        }
        /// <summary>
        /// Stored under the key "Number", not under its property name.
        /// </summary>
        public byte NumberOfDigits
        {
            get { return (byte)Params["Number"]; }
            set { Params["Number"] = value; }
        }
        public StrVariables SourceLow
        {
            get { return new StrVariables((eventBanks)Params["LowBank"], Params["LowValue"]); }
            set
            {
                Params["LowBank"] = (long)value.Bank;
                Params["LowValue"] = value.Address;
            }
        }
        public StrVariables SourceHigh
        {
            get { return new StrVariables((eventBanks)Params["HighBank"], Params["HighValue"]); }
            set
            {
                Params["HighBank"] = (long)value.Bank;
                Params["HighValue"] = value.Address;
            }
        }

        internal override void DecodeData()
        {
            Params.Clear();
            // Example: a byte 0x21 gives LowBank 2 and HighBank 1.
            Params.Add("LowBank", (long)(Data[1] >> 4));
            Params.Add("HighBank", (long)(Data[1] & 0xF));
            Params.Add("IdWindow", (long)Data[2]);

            Params.Add("HighValue", DecodeOper(Data, 5, zlen.Z_WORD, false));

            Params.Add("LowValue", DecodeOper(Data, 3, zlen.Z_WORD, false));
            Params.Add("Number", (long)Data[7]);
        }
        internal override void EncodeData()
        {
            Data = new byte[Size];

            List<byte> dataEvt = new List<byte>();

            dataEvt.Add((byte)OpCode);
            // The high bank is written first as the whole byte, then the low bank is ORed into the
            // top nibble; both banks must be below 16 or their bits collide.
            dataEvt.Add((byte)SourceHigh.Bank);

            dataEvt[dataEvt.Count - 1] |= (byte)((byte)SourceLow.Bank << 4);
            dataEvt.Add(IdWindow);

            // The low word goes before the high word, matching the decode offsets 3 and 5.
            dataEvt.AddRange(EncodeOper(SourceLow.Address, zlen.Z_WORD, false));

            dataEvt.AddRange(EncodeOper(SourceHigh.Address, zlen.Z_WORD, false));
            dataEvt.Add(NumberOfDigits);

            Data = dataEvt.ToArray();
        }
    }
    /// <summary>
    /// Layout: opcode; hour bank in the high nibble and minute bank in the low nibble; a whole byte
    /// for the second bank; then one byte each for hours, minutes and seconds at offsets 3, 4 and
    /// 5.
    /// </summary>
    public class EVT_STTIM : FF7EventObject
    {
        public EVT_STTIM()
            : base(eventOpCodes.EVT_STTIM)
        {

        }

        public StrVariables Hours
        {
            get { return new StrVariables((eventBanks)Params["HourBank"], Params["HourValue"]); }
            set
            {
                Params["HourBank"] = (long)value.Bank;
                Params["HourValue"] = value.Address;
            }
        }
        
        public StrVariables Minutes
        {
            get { return new StrVariables((eventBanks)Params["MinBank"], Params["MinValue"]); }
            set
            {
                Params["MinBank"] = (long)value.Bank;
                Params["MinValue"] = value.Address;
            }
        }

        public StrVariables Seconds
        {
            get { return new StrVariables((eventBanks)Params["SecBank"], Params["SecValue"]); }
            set
            {
                Params["SecBank"] = (long)value.Bank;
                Params["SecValue"] = value.Address;
            }
        }

        internal override void DecodeData()
        {
            Params.Clear();
            // Example: Data[1] = 0x12 and Data[2] = 0x03 give hour bank 1, minute bank 2 and
            // second bank 3.
            Params.Add("HourBank", (long)(Data[1] >> 4));
            Params.Add("MinBank", (long)(Data[1] & 0xF));
            Params.Add("SecBank", (long)Data[2]);

            Params.Add("HourValue", DecodeOper(Data, 3, zlen.Z_BYTE, false));

            Params.Add("MinValue", DecodeOper(Data, 4, zlen.Z_BYTE, false));

            Params.Add("SecValue", DecodeOper(Data, 5, zlen.Z_BYTE, false));
        }
        internal override void EncodeData()
        {
            Data = new byte[Size];

            List<byte> dataEvt = new List<byte>();

            dataEvt.Add((byte)OpCode);
            // The hour bank is shifted into the top nibble first and the minute bank is ORed into
            // the low nibble next, so both must be below 16.
            dataEvt.Add((byte)((byte)Hours.Bank << 4));

            dataEvt[dataEvt.Count - 1] |= (byte)((byte)Minutes.Bank);
            dataEvt.Add((byte)Seconds.Bank);

            dataEvt.AddRange(EncodeOper(Hours.Address, zlen.Z_BYTE, false));

            dataEvt.AddRange(EncodeOper(Minutes.Address, zlen.Z_BYTE, false));

            dataEvt.AddRange(EncodeOper(Seconds.Address, zlen.Z_BYTE, false));

            Data = dataEvt.ToArray();
        }
    }
    public class EVT_MPJPO : FF7EventObject
    {
        public EVT_MPJPO()
            : base(eventOpCodes.EVT_MPJPO)
        {
        }

        /// <summary>
        /// True when the stored byte is 0; setting true stores 0 and setting false stores 1.
        /// EncodeData copies the Params value as it is, so a non-zero byte read from data reads as
        /// false yet is written back unchanged.
        /// </summary>
        public bool Switch
        {
            get { return Params["Switch"] == 0;}
            set { Params["Switch"] = value ? 0 : 1; }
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
    /// Conditional command of size 8; decoding and encoding are passed to FF7EventIF with
    /// word-sized operands.
    /// </summary>
    public class EVT_IFSW : FF7EventIF
    {
        public EVT_IFSW()
            : base(eventOpCodes.EVT_IFSW, 8)
        {
        }
        internal override void DecodeData()
        {
            base.DecodeData(zlen.Z_WORD, true, false);
        }
        internal override void EncodeData()
        {
            base.EncodeData(zlen.Z_WORD, true,false);
        }

        /// <summary>
        /// Decodes the first operand with the flag false and the second with true, the same call
        /// that DataToStringPrototype makes.
        /// </summary>
        public override string ToStringRuntime()
        {
            return DataToString(DecodeParamValue(FirstValue, zlen.Z_WORD, false), DecodeParamValue(SecondValue, zlen.Z_WORD, true));
        }

        
        #region DataToString methods

        public delegate string DataToStringFunc(EVT_IFSW pEvent);


        /// <summary>
        /// Static public field holding the same formatting as ToStringRuntime; because it is a
        /// field, callers can assign a replacement.
        /// </summary>
        public static DataToStringFunc DataToStringPrototype = (pEvent) =>
                             {
                                 return (pEvent).DataToString(DecodeParamValue((pEvent).FirstValue, zlen.Z_WORD, false), DecodeParamValue((pEvent).SecondValue, zlen.Z_WORD, true));
                             };
        #endregion
        
    }
    public class EVT_IFKEYON : FF7EventIFKEY
    {
        public EVT_IFKEYON()
            : base(eventOpCodes.EVT_IFKEYON)
        {
        }
    }
    /// <summary>
    /// Takes no arguments; EncodeData writes only the opcode into a buffer of Size bytes and leaves
    /// any other bytes zero.
    /// </summary>
    public class EVT_MHMMX : FF7EventObject
    {
        public EVT_MHMMX()
            : base(eventOpCodes.EVT_MHMMX)
        {
        }

        internal override void DecodeData()
        {
            Params.Clear();
        }
        internal override void EncodeData()
        {
            Data = new byte[Size];
            Data[0] = (byte)OpCode;
        }
    }
    /// <summary>
    /// Layout: opcode, bank as a whole byte, then the speed word at offset 2.
    /// </summary>
    public class EVT_MSPED : FF7EventObject
    {
        public EVT_MSPED()
            : base(eventOpCodes.EVT_MSPED)
        {
        }

        public StrVariables Speed
        {
            get { return new StrVariables((eventBanks)Params["BankS"], Params["ValueS"]); }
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

            Params.Add("ValueS", DecodeOper(Data, 2, zlen.Z_WORD, false));
        }
        internal override void EncodeData()
        {
            Data = new byte[Size];

            List<byte> dataEvt = new List<byte>();

            dataEvt.Add((byte)OpCode);
            dataEvt.Add((byte)Speed.Bank);

            dataEvt.AddRange(EncodeOper(Speed.Address, zlen.Z_WORD, false));

            Data = dataEvt.ToArray();
        }
    }
    public class EVT_CANIM1 : FF7EventAnim2
    {
        public EVT_CANIM1()
            : base(eventOpCodes.EVT_CANIM1)
        {
        }
    }
    /// <summary>
    /// Layout: opcode followed by one entity id byte.
    /// </summary>
    public class EVT_MOVA : FF7EventObject
    {
        public EVT_MOVA()
            : base(eventOpCodes.EVT_MOVA)
        {
        }
        public byte EntityId
        {
            get { return (byte)Params["EntityId"]; }
            set { Params["EntityId"] = value; }
        }
        
        internal override void DecodeData()
        {
            Params.Clear();
            Params.Add("EntityId", (long)(Data[1]));
        }
        internal override void EncodeData()
        {
            Data = new byte[Size];

            List<byte> dataEvt = new List<byte>();

            dataEvt.Add((byte)OpCode);
            dataEvt.Add(EntityId);

            Data = dataEvt.ToArray();
        }
    }
    /// <summary>
    /// Layout: opcode, speed bank, speed word at offset 2, party member at offset 4, scroll type at
    /// offset 5.
    /// </summary>
    public class EVT_SCRLP : FF7EventObject
    {
        public EVT_SCRLP()
            : base(eventOpCodes.EVT_SCRLP)
        {
        }

        public StrVariables Speed
        {
            get { return new StrVariables((eventBanks)Params["Bank"], Params["Value"]); }
            set
            {
                Params["Bank"] = (long)value.Bank;
                Params["Value"] = value.Address;
            }
        }

        /// <summary>
        /// Enum values are widened to long through uint and cut back to one byte on encode, so only
        /// values up to 255 survive a round trip.
        /// </summary>
        public PartyMember PartyId
        {
            get { return (PartyMember)Params["PartyId"]; }
            set { Params["PartyId"] = (long)value; }
        }
        public ScrollType Scroll
        {
            get { return (ScrollType)Params["Scroll"]; }
            set { Params["Scroll"] = (long)value; }
        }

        internal override void DecodeData()
        {
            Params.Clear();
            Params.Add("Bank", (long)Data[1]);

            Params.Add("Value", DecodeOper(Data, 2, zlen.Z_WORD, false));

            Params.Add("PartyId", (long)Data[4]);
            Params.Add("Scroll", (long)Data[5]);
        }
        internal override void EncodeData()
        {

            Data = new byte[Size];

            List<byte> dataEvt = new List<byte>();

            dataEvt.Add((byte)OpCode);
            dataEvt.Add((byte)Speed.Bank);

            dataEvt.AddRange(EncodeOper(Speed.Address, zlen.Z_WORD, false));

            dataEvt.Add((byte)PartyId);
            dataEvt.Add((byte)Scroll);

            Data = dataEvt.ToArray();
        }
    }
    public class EVT_DEC2i : EVT_OPE2B
    {
        public EVT_DEC2i()
            :base(eventOpCodes.EVT_DEC2i)
        {
        }

        #region DataToString methods

        public delegate string DataToStringFunc(EVT_DEC2i pEvent);


        /// <summary>
        /// Renders the decoded destination followed by "--"; for example, a destination shown as X
        /// becomes X--.
        /// </summary>
        public static DataToStringFunc DataToStringPrototype = (pEvent) =>
                             {
                                 return string.Format("{0}--", DecodeVariable((pEvent).Destination));
                             };
        #endregion

    }
    /*
     * Defines more field-script commands on the same Data and Params scheme: DecodeData reads fixed
     * offsets into Params, and EncodeData writes them back at the same offsets. Two commands use a
     * two-byte opcode stored high byte first, which moves their arguments up by one byte. The rest
     * either leave all the work to their base classes or carry a single switch or id byte.
     */
    /// <summary>
    /// Layout: opcode, bank, window id, variable id, then a one-byte value at offset 4. Decode adds
    /// the value before the ids but reads the same offsets that encode writes.
    /// </summary>
    public class EVT_MPARA : FF7EventObject
    {
        public EVT_MPARA()
            : base(eventOpCodes.EVT_MPARA)
        {

        }
        public byte IdWindow
        {
            get { return (byte)Params["IdWindow"]; }
            set { Params["IdWindow"] = value; }
        }
        public StrVariables Value
        {
            get { return new StrVariables((eventBanks)Params["Bank"], Params["Value"]); }
            set
            {
                Params["Bank"] = (long)value.Bank;
                Params["Value"] = value.Address;
            }
        }
        public byte IdVariable
        {
            get { return (byte)Params["IdVariable"]; }
            set { Params["IdVariable"] = value; }
        }
        internal override void DecodeData()
        {
            Params.Clear();

            Params.Add("Bank", (long)Data[1]);

            Params.Add("Value", DecodeOper(Data, 4, zlen.Z_BYTE, false));

            Params.Add("IdWindow", (long)Data[2]);
            Params.Add("IdVariable", (long)Data[3]);
        }
        internal override void EncodeData()
        {
            Data = new byte[Size];

            List<byte> dataEvt = new List<byte>();

            dataEvt.Add((byte)OpCode);
            dataEvt.Add((byte)Value.Bank);
            dataEvt.Add(IdWindow);
            dataEvt.Add(IdVariable);
            dataEvt.AddRange(EncodeOper(Value.Address, zlen.Z_BYTE, false));

            Data = dataEvt.ToArray();
        }
    }
    public class EVT_SPECIAL_FLITM : FF7EventObject
    {
        public EVT_SPECIAL_FLITM()
            : base(eventOpCodes.EVT_SPECIAL_FLITM)
        {
        }

        internal override void DecodeData()
        {
            Params.Clear();
        }
        internal override void EncodeData()
        {
            Data = new byte[Size];

            // The two-byte opcode is stored high byte first, so an opcode of 0x1234 is written as
            // 0x12 then 0x34.
            Data[0] = (byte)((ushort)OpCode >> 8);
            Data[1] = (byte)((ushort)OpCode & 0xFF);

        }
    }
    public class EVT_SPECIAL_ARROW : FF7EventObject
    {
        public EVT_SPECIAL_ARROW()
            : base(eventOpCodes.EVT_SPECIAL_ARROW)
        {
        }

        /// <summary>
        /// True when the byte at offset 2 is 0; the switch comes after the two-byte opcode.
        /// </summary>
        public bool ArrowSwitch
        {
            get { return Params["Switch"] == 0;}
            set { Params["Switch"] = value ? 0 : 1; }
        }

        internal override void DecodeData()
        {
            Params.Clear();
            Params.Add("Switch", (long)Data[2]);
        }
        internal override void EncodeData()
        {
            Data = new byte[Size];

            Data[0] = (byte)((ushort)OpCode >> 8);
            Data[1] = (byte)((ushort)OpCode & 0xFF);
            Data[2] = (byte)Params["Switch"];
        }
    }
    /// <summary>
    /// Runs the EVT_REQ constructor first, then sets the flow type to GOSUB, replacing whatever
    /// value the base assigned.
    /// </summary>
    public class EVT_REQEW : EVT_REQ
    {
        public EVT_REQEW()
            : base(eventOpCodes.EVT_REQEW)
        {
            EventType = eventFlowTypes.GOSUB;
        }
    }
    /// <summary>
    /// Jump command of size 3; FF7EventJMP does both encoding and decoding with both flags set.
    /// </summary>
    public class EVT_JMPBL : FF7EventJMP
    {
        public EVT_JMPBL()
            : base(eventOpCodes.EVT_JMPBL, 3)
        {
        }

        internal override void DecodeData()
        {
            DecodeData(true, true);
        }
        internal override void EncodeData()
        {
            EncodeData(true, true);
        }
    }
    public class EVT_VISI : FF7EventObject
    {
        public EVT_VISI()
            : base(eventOpCodes.EVT_VISI)
        {
        }

        public bool Visible
        {
            // Unlike the other switch commands here, a stored 1 means visible and 0 means hidden.
            get { return Params["Switch"] == 1; }
            set { Params["Switch"] = value ? 1 : 0; }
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
    public class EVT_PMOVA : FF7EventObject
    {
        public EVT_PMOVA()
            : base(eventOpCodes.EVT_PMOVA)
        {
        }
        public PartyMember Member
        {
            // Stored as a long through uint; encoding keeps only the low byte.
            get { return (PartyMember)Params["Party"]; }
            set { Params["Party"] = (long)value; }
        }

        internal override void DecodeData()
        {
            Params.Clear();
            Params.Add("Party", (long)Data[1]);
        }
        internal override void EncodeData()
        {
            Data = new byte[Size];

            Data[0] = (byte)OpCode;
            Data[1] = (byte)Params["Party"];

        }
    }
    public class EVT_ANIME2 : FF7EventAnim1
    {
        public EVT_ANIME2()
            : base(eventOpCodes.EVT_ANIME2)
        {
        }
    }
    public class EVT_MVCAM : FF7EventObject
    {
        public EVT_MVCAM()
            : base(eventOpCodes.EVT_MVCAM)
        {
        }

        public bool Switch
        {
            // Inverted like EVT_MPJPO: a stored 0 means true and 1 means false.
            get { return Params["Switch"] == 0; }
            set { Params["Switch"] = value ? 0 : 1; }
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
}
