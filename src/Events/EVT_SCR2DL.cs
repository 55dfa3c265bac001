/*
 * Converts a three-operand command: banks for X and Y share byte 1, the speed bank comes from byte
 * 2, and three word operands follow at indexes 3, 5 and 7. The X, Y and Speed properties each pair
 * one bank entry with one value entry. EncodeData rebuilds the bytes from those properties, so all
 * six keys must be present.
 */
using System.Collections.Generic;
using System.Linq;

namespace soldier.Events
{
    public class EVT_SCR2DL : FF7EventObject
    {
        public EVT_SCR2DL() : base(eventOpCodes.EVT_SCR2DL) { }

        public StrVariables X
        {
            get
            {
                return new StrVariables((eventBanks)Params["BankX"], Params["ValueX"]);
            }
            set
            {
                Params["BankX"] = (int)value.Bank;
                Params["ValueX"] = value.Address;
            }
        }
        public StrVariables Y
        {
            get
            {
                return new StrVariables((eventBanks)Params["BankY"], Params["ValueY"]);
            }
            set
            {
                Params["BankY"] = (int)value.Bank;
                Params["ValueY"] = value.Address;
            }
        }
        public StrVariables Speed
        {
            get
            {
                return new StrVariables((eventBanks)Params["BankS"], Params["ValueS"]);
            }
            set
            {
                Params["BankS"] = (int)value.Bank;
                Params["ValueS"] = value.Address;
            }
        }

        internal override void DecodeData()
        {
            Params.Clear();

            // Byte 1 holds X's bank in its high nibble and Y's in its low nibble; 0x21 gives BankX
            // 2 and BankY 1.
            Params.Add("BankX", Data[1] >> 4);
            Params.Add("BankY", Data[1] & 0x0F);
            Params.Add("BankS", Data[2] >> 4);

            // The word operands sit back to back, each two bytes after the previous one.
            Params.Add("ValueX", DecodeOper(Data, 3, zlen.Z_WORD, true));
            Params.Add("ValueY", DecodeOper(Data, 5, zlen.Z_WORD, true));
            Params.Add("ValueS", DecodeOper(Data, 7, zlen.Z_WORD, false));
        }

        internal override void EncodeData()
        {
            Data = new byte[Size];
            var l = new List<byte>();

            l.Add((byte)OpCode);
            // Packs the X bank into the high nibble and the Y bank into the low nibble, and the speed
            // bank into the next byte's high nibble, matching the split done in DecodeData; this
            // holds only while each bank is below 16.
            l.Add((byte)(((byte)(int)X.Bank << 4) + (int)Y.Bank));
            l.Add((byte)((int)Speed.Bank << 4));
            l.AddRange(EncodeOper(X.Address, zlen.Z_WORD, true));
            l.AddRange(EncodeOper(Y.Address, zlen.Z_WORD, true));
            l.AddRange(EncodeOper(Speed.Address, zlen.Z_WORD, true));
            Data = l.ToArray();
        }

    }

}
