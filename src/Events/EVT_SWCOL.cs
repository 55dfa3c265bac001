/*
 * Event opcode with four variable operands: a window corner and red, green and blue values. Their
 * banks are packed as nibbles in bytes 1 and 2, in the order corner, red, green, blue, and their
 * one-byte values follow in bytes 3 to 6. Each property wraps a bank/value pair of Params entries,
 * and EncodeData rebuilds the same layout from those properties.
 */
using System.Collections.Generic;
using System.Linq;

namespace soldier.Events
{
    public class EVT_SWCOL
        : FF7EventObject
    {
        public EVT_SWCOL()
            : base(eventOpCodes.EVT_SWCOL)
        {
        }

        public StrVariables Corner
        {
            get
            {
                // Only the corner is tagged as eValueType.WindowCorner; the colour operands carry
                // no value type.
                return new StrVariables(
                        (eventBanks)Params["BankCorner"],
                        Params["ValueCorner"],
                        eValueType.WindowCorner);
            }
            set
            {
                Params["BankCorner"] = (long)value.Bank;
                Params["ValueCorner"] = value.Address;
            }
        }
        public StrVariables Red
        {
            get
            {
                return new StrVariables(
                        (eventBanks)Params["BankRed"],
                        Params["ValueRed"]);
            }
            set
            {
                Params["BankRed"] = (long)value.Bank;
                Params["ValueRed"] = value.Address;
            }
        }
        public StrVariables Green
        {
            get
            {
                return new StrVariables(
                        (eventBanks)Params["BankGreen"],
                        Params["ValueGreen"]);
            }
            set
            {
                Params["BankGreen"] = (long)value.Bank;
                Params["ValueGreen"] = value.Address;
            }
        }
        public StrVariables Blue
        {
            get
            {
                return new StrVariables(
                        (eventBanks)Params["BankBlue"],
                        Params["ValueBlue"]);
            }
            set
            {
                Params["BankBlue"] = (long)value.Bank;
                Params["ValueBlue"] = value.Address;
            }
        }

        internal override void DecodeData()
        {
            Params.Clear();
            // Byte 0x52 gives BankCorner 5 and BankRed 2; byte 2 splits the same way into green
            // and blue.
            Params.Add("BankCorner", Data[1] >> 4);
            Params.Add("BankRed", Data[1] & 0xF);
            Params.Add("BankGreen", Data[2] >> 4);
            Params.Add("BankBlue", Data[2] & 0xF);
            Params.Add("ValueCorner", DecodeOper(Data, 3, zlen.Z_BYTE, false));
            Params.Add("ValueRed", DecodeOper(Data, 4, zlen.Z_BYTE, false));
            Params.Add("ValueGreen", DecodeOper(Data, 5, zlen.Z_BYTE, false));
            Params.Add("ValueBlue", DecodeOper(Data, 6, zlen.Z_BYTE, false));
        }

        internal override void EncodeData()
        {
            Data = new byte[Size];

            // Build content.
            List<byte> l_lstData = new List<byte>();
            l_lstData.Add((byte)OpCode);
            // Each pair of banks shares one byte, high nibble first; a low bank above 15 would
            // spill into the high nibble.
            l_lstData.Add((byte)(((byte)Corner.Bank << 4)
                + (byte)Red.Bank));
            l_lstData.Add((byte)(((byte)Green.Bank << 4)
                + (byte)Blue.Bank));
            // Values follow in the same order as the banks, one operand each.
            l_lstData.AddRange(EncodeOper((long)Corner.Address, zlen.Z_BYTE, false));
            l_lstData.AddRange(EncodeOper((long)Red.Address, zlen.Z_BYTE, false));
            l_lstData.AddRange(EncodeOper((long)Green.Address, zlen.Z_BYTE, false));
            l_lstData.AddRange(EncodeOper((long)Blue.Address, zlen.Z_BYTE, false));
            Data = l_lstData.ToArray();
        }
    }
}
