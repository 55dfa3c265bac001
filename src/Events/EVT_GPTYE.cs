/*
 * Decodes and encodes an event naming three characters, each as a bank plus a one-byte value.
 * Banks sit in nibbles: the first in the high nibble of byte 1, the second in its low nibble, and
 * the third in the high nibble of byte 2. The values follow in bytes 3, 4 and 5.
 */
using System.Collections.Generic;

namespace soldier.Events
{
    /// <summary>
    /// Event EVT_GPTYE
    /// </summary>
    public class EVT_GPTYE : FF7EventObject
    {
        public EVT_GPTYE()
            : base(eventOpCodes.EVT_GPTYE)
        { }

        public StrVariables FirstCharacter
        {
            // A fresh StrVariables is built on every read, so set the whole property to change
            // Params.
            get { return new StrVariables((eventBanks)Params["Bank1"], Params["Value1"]); }
            set { Params["Bank1"] = (int)value.Bank; Params["Value1"] = value.Address; }
        }

        public StrVariables SecondCharacter
        {
            get { return new StrVariables((eventBanks)Params["Bank2"], Params["Value2"]); }
            set { Params["Bank2"] = (int)value.Bank; Params["Value2"] = value.Address; }
        }

        public StrVariables ThirdCharacter
        {
            get { return new StrVariables((eventBanks)Params["Bank3"], Params["Value3"]); }
            set { Params["Bank3"] = (int)value.Bank; Params["Value3"] = value.Address; }
        }

        internal override void DecodeData()
        {
            Params.Clear();
            Params.Add("Bank1", (long)(Data[1] >> 4));
            Params.Add("Bank2", (long)(Data[1] & 15));
            // The low nibble of byte 2 is not read, and encoding always writes it as zero.
            Params.Add("Bank3", (long)(Data[2] >> 4));
            Params.Add("Value1", DecodeOper(Data, 3, zlen.Z_BYTE, false));
            Params.Add("Value2", DecodeOper(Data, 4, zlen.Z_BYTE, false));
            Params.Add("Value3", DecodeOper(Data, 5, zlen.Z_BYTE, false));
        }

        internal override void EncodeData()
        {
            Data = new byte[Size];
            List<byte> data = new List<byte>();
            data.Add((byte)OpCode);
            // Banks must fit in four bits: FirstCharacter bank 1 and SecondCharacter bank 2 give
            // 0x12, but a second bank of 16 would carry into the high nibble.
            data.Add((byte)(((byte)FirstCharacter.Bank << 4) + (byte)SecondCharacter.Bank));
            data.Add((byte)((byte)ThirdCharacter.Bank << 4));
            data.AddRange(EncodeOper(FirstCharacter.Address, zlen.Z_BYTE, false));
            data.AddRange(EncodeOper(SecondCharacter.Address, zlen.Z_BYTE, false));
            data.AddRange(EncodeOper(ThirdCharacter.Address, zlen.Z_BYTE, false));
            Data = data.ToArray();
        }
    }
}
