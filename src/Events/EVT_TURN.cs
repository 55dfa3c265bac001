/*
 * Holds three turn commands. EVT_TURN and EVT_TURNGEN share one layout and differ only in their
 * opcode. Byte 1 is the rotation's bank, a one-byte operand starts at offset 2, then come rotation
 * type, step count and step type at bytes 3, 4 and 5. DecodeData copies each field into Params
 * under fixed keys, and the properties read and write those keys. EncodeData appends them in the
 * same order. EVT_TURNW carries only its opcode. Because Params is cleared on decode, a property
 * read before DecodeData finds no entry.
 */
namespace soldier.Events
{
    public class EVT_TURN : FF7EventObject
    {
        public EVT_TURN()
            : base(eventOpCodes.EVT_TURN)
        {
        }

        public StrVariables Rotation
        {
            get { return new StrVariables((eventBanks)Params["BankF"], Params["ValueF"]); }
            set { Params["BankF"] = (byte)value.Bank; Params["ValueF"] = value.Address; }
        }

        public RotateType RotationType
        {
            get { return (RotateType)Params["RotateType"]; }
            set { Params["RotateType"] = (uint)value; }
        }

        public byte Steps
        {
            get { return (byte)Params["Step"]; }
            set { Params["Step"] = value; }
        }

        public StepType TypeId
        {
            get { return (StepType)Params["Type"]; }
            set { Params["Type"] = (uint)value; }
        }

        internal override void DecodeData()
        {
            Params.Clear();
            Params.Add("BankF", Data[1]);
            // The operand here is one byte wide, so RotateType can be read straight from byte 3.
            Params.Add("ValueF", DecodeOper(Data, 2, zlen.Z_BYTE, false));
            Params.Add("RotateType", Data[3]);
            Params.Add("Step", Data[4]);
            Params.Add("Type", Data[5]);
        }

        internal override void EncodeData()
        {
            // This array is replaced at the end, so the encoded length comes from the appended
            // fields, not from Size.
            Data = new byte[Size];
            System.Collections.Generic.List<byte> finalData = new System.Collections.Generic.List<byte>();

            finalData.Add((byte)OpCode);
            finalData.Add((byte)Rotation.Bank);
            finalData.AddRange(EncodeOper(Rotation.Address, zlen.Z_BYTE, false));
            finalData.Add((byte)RotationType);
            // Steps is written as one raw byte, 0–255, with no bank or operand encoding.
            finalData.Add(Steps);
            finalData.Add((byte)TypeId);

            Data = finalData.ToArray();
        }
    }

    /// <summary>
    /// A turn command with no parameters.
    /// </summary>
    public class EVT_TURNW : FF7EventObject
    {
        public EVT_TURNW()
            : base(eventOpCodes.EVT_TURNW)
        {
        }

        internal override void DecodeData()
        {
            Params.Clear();
        }

        internal override void EncodeData()
        {
            // Only byte 0 is set. Any further bytes up to Size stay zero.
            Data = new byte[Size];
            Data[0] = (byte)OpCode;
        }
    }

    /// <summary>
    /// Uses the same six-byte field order as EVT_TURN under its own opcode, so a change to one
    /// layout must be mirrored here.
    /// </summary>
    public class EVT_TURNGEN : FF7EventObject
    {
        public EVT_TURNGEN()
            : base(eventOpCodes.EVT_TURNGEN)
        {
        }

        public StrVariables Rotation
        {
            get { return new StrVariables((eventBanks)Params["BankF"], Params["ValueF"]); }
            set { Params["BankF"] = (byte)value.Bank; Params["ValueF"] = value.Address; }
        }

        public RotateType RotationType
        {
            get { return (RotateType)Params["RotateType"]; }
            set { Params["RotateType"] = (uint)value; }
        }

        public byte Steps
        {
            get { return (byte)Params["Step"]; }
            set { Params["Step"] = value; }
        }

        public StepType TypeId
        {
            get { return (StepType)Params["Type"]; }
            set { Params["Type"] = (uint)value; }
        }

        internal override void DecodeData()
        {
            Params.Clear();
            Params.Add("BankF", Data[1]);
            // Bytes 3–5 sit right after this one-byte operand.
            Params.Add("ValueF", DecodeOper(Data, 2, zlen.Z_BYTE, false));
            Params.Add("RotateType", Data[3]);
            Params.Add("Step", Data[4]);
            Params.Add("Type", Data[5]);
        }

        internal override void EncodeData()
        {
            Data = new byte[Size];
            System.Collections.Generic.List<byte> finalData = new System.Collections.Generic.List<byte>();

            finalData.Add((byte)OpCode);
            finalData.Add((byte)Rotation.Bank);
            finalData.AddRange(EncodeOper(Rotation.Address, zlen.Z_BYTE, false));
            finalData.Add((byte)RotationType);
            finalData.Add(Steps);
            finalData.Add((byte)TypeId);

            Data = finalData.ToArray();
        }
    }

}
