/*
 * Converts an event with four variables, a materia type and three AP parts, between bytes and
 * Params. Four bank nibbles fill bytes 1 and 2 in the order MateriaType, AP1, AP2, AP3, high
 * nibble first. The four one-byte values follow in bytes 3 to 6.
 */
using System.Collections.Generic;

namespace soldier.Events
{
    /// <summary>
    /// Event EVT_SMTRA
    /// </summary>
    public class EVT_SMTRA : FF7EventObject
    {
        public EVT_SMTRA()
            : base(eventOpCodes.EVT_SMTRA)
        { }

        public StrVariables MateriaType
        {
            // Reads tag the value as eValueType.Materia, but the setter keeps only bank and
            // address, so that tag is never stored in Params.
            get { return new StrVariables((eventBanks)Params["BankT"], Params["ValueT"], eValueType.Materia); }
            set { Params["BankT"] = (int)value.Bank; Params["ValueT"] = value.Address; }
        }

        public StrVariables AP1
        {
            // Each read returns a new object; change the property as a whole for the change to
            // reach Params.
            get { return new StrVariables((eventBanks)Params["BankA1"], Params["ValueA1"]); }
            set { Params["BankA1"] = (int)value.Bank; Params["ValueA1"] = value.Address; }
        }

        public StrVariables AP2
        {
            get { return new StrVariables((eventBanks)Params["BankA2"], Params["ValueA2"]); }
            set { Params["BankA2"] = (int)value.Bank; Params["ValueA2"] = value.Address; }
        }

        public StrVariables AP3
        {
            get { return new StrVariables((eventBanks)Params["BankA3"], Params["ValueA3"]); }
            set { Params["BankA3"] = (int)value.Bank; Params["ValueA3"] = value.Address; }
        }

        internal override void DecodeData()
        {
            Params.Clear();
            Params.Add("BankT", (long)(Data[1] >> 4));
            Params.Add("BankA1", (long)(Data[1] & 15));
            Params.Add("BankA2", (long)(Data[2] >> 4));
            Params.Add("BankA3", (long)(Data[2] & 15));
            Params.Add("ValueT", DecodeOper(Data, 3, zlen.Z_BYTE, false));
            Params.Add("ValueA1", DecodeOper(Data, 4, zlen.Z_BYTE, false));
            Params.Add("ValueA2", DecodeOper(Data, 5, zlen.Z_BYTE, false));
            Params.Add("ValueA3", DecodeOper(Data, 6, zlen.Z_BYTE, false));
        }

        internal override void EncodeData()
        {
            Data = new byte[Size];
            List<byte> data = new List<byte>();
            data.Add((byte)OpCode);
            // Pairs two banks per byte: MateriaType bank 2 and AP1 bank 5 give 0x25. Each bank
            // must be 0–15 or it spills into the other nibble.
            data.Add((byte)(((byte)MateriaType.Bank << 4) + (byte)AP1.Bank));
            data.Add((byte)(((byte)AP2.Bank << 4) + (byte)AP3.Bank));
            data.AddRange(EncodeOper(MateriaType.Address, zlen.Z_BYTE, false));
            data.AddRange(EncodeOper(AP1.Address, zlen.Z_BYTE, false));
            data.AddRange(EncodeOper(AP2.Address, zlen.Z_BYTE, false));
            data.AddRange(EncodeOper(AP3.Address, zlen.Z_BYTE, false));
            Data = data.ToArray();
        }
    }
}
