/*
 * Defines more field-script commands on the same Data and Params scheme: DecodeData reads fixed
 * offsets into Params, and EncodeData writes them back at the same offsets. Two commands use a
 * two-byte opcode stored high byte first, which moves their arguments up by one byte. The rest
 * either leave all the work to their base classes or carry a single switch or id byte.
 */
using System.Collections.Generic;

namespace soldier.Events
{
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
            set { Params["IdWindow"] = (long)(value); }
        }
        public StrVariables Value
        {
            get { return new StrVariables((eventBanks)(int)Params["Bank"], (Params["Value"])); }
            set
            {
                Params["Bank"] = (long)(int)value.Bank;
                Params["Value"] = value.Address;
            }
        }
        public byte IdVariable
        {
            get { return (byte)Params["IdVariable"]; }
            set { Params["IdVariable"] = (long)(value); }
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
            get { return (PartyMember)(uint)Params["Party"]; }
            set { Params["Party"] = (long)(uint)value; }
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
