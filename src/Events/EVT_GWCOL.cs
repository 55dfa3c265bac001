/*
 * Converts a window colour command with four byte-wide operands: a corner and red, green and blue
 * values. Byte 1 packs the corner and red banks, byte 2 the green and blue banks, and the four
 * value bytes follow at indexes 3 to 6. Each property pairs one bank entry with one value entry,
 * and EncodeData reads all four properties back, so every key must be in Params.
 */
using System.Collections.Generic;
using System.Linq;


namespace soldier.Events
{
    public class EVT_GWCOL : FF7EventObject
    {
        public EVT_GWCOL() : base(eventOpCodes.EVT_GWCOL) { }

        public StrVariables Corner
        {
            get
            {
                // Only Corner passes eValueType.WindowCorner, so its value is treated differently
                // from the three colour channels.
                return new StrVariables((eventBanks)Params["BankCorner"], Params["ValueCorner"], eValueType.WindowCorner);
            }
            set
            {
                Params["BankCorner"] = (int)value.Bank;
                Params["ValueCorner"] = value.Address;
            }
        }
        public StrVariables Red
        {
            get
            {
                return new StrVariables((eventBanks)Params["BankRed"], Params["ValueRed"]);
            }
            set
            {
                Params["BankRed"] = (int)value.Bank;
                Params["ValueRed"] = value.Address;
            }
        }
        public StrVariables Green
        {
            get
            {
                return new StrVariables((eventBanks)Params["BankGreen"], Params["ValueGreen"]);
            }
            set
            {
                Params["BankGreen"] = (int)value.Bank;
                Params["ValueGreen"] = value.Address;
            }
        }
        public StrVariables Blue
        {
            get
            {
                return new StrVariables((eventBanks)Params["BankBlue"], Params["ValueBlue"]);
            }
            set
            {
                Params["BankBlue"] = (int)value.Bank;
                Params["ValueBlue"] = value.Address;
            }
        }

        internal override void DecodeData()
        {
            Params.Clear();

            // Each bank byte holds two banks; 0x12 in byte 1 gives corner bank 1 and red bank 2.
            Params.Add("BankCorner", Data[1] >> 4);
            Params.Add("BankRed", Data[1] & 0x0F);
            Params.Add("BankGreen", Data[2] >> 4);
            Params.Add("BankBlue", Data[2] & 0x0F);

            // The four values are single bytes in the same order as the banks: corner, red, green,
            // blue.
            Params.Add("ValueCorner", DecodeOper(Data, 3, zlen.Z_BYTE, false));
            Params.Add("ValueRed", DecodeOper(Data, 4, zlen.Z_BYTE, false));
            Params.Add("ValueGreen", DecodeOper(Data, 5, zlen.Z_BYTE, false));
            Params.Add("ValueBlue", DecodeOper(Data, 6, zlen.Z_BYTE, false));
        }

        internal override void EncodeData()
        {
            Data = new byte[Size];
            var l = new List<byte>();

            l.Add((byte)OpCode);
            // The same nibble packing as in decoding; corner bank 1 and red bank 2 make 0x12, and
            // each bank must be below 16 to stay in its nibble.
            l.Add((byte)(((byte)(int)Corner.Bank << 4) + (int)Red.Bank));
            l.Add((byte)(((byte)(int)Green.Bank << 4) + (int)Blue.Bank));

            l.AddRange(EncodeOper(Corner.Address, zlen.Z_BYTE, false));
            l.AddRange(EncodeOper(Red.Address, zlen.Z_BYTE, false));
            l.AddRange(EncodeOper(Green.Address, zlen.Z_BYTE, false));
            l.AddRange(EncodeOper(Blue.Address, zlen.Z_BYTE, false));

            // The list replaces the array allocated at the start, so the final length comes from
            // the bytes appended.
            Data = l.ToArray();
        }
    }

}
