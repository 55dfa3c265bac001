/*
 * Converts a two-coordinate command between bytes and parameters. Both banks share byte 1, and the
 * X and Y word operands follow at indexes 2 and 4. EncodeData reads back the X and Y properties,
 * so it depends on DecodeData or the setters having filled all four keys.
 */
using System.Collections.Generic;
using System.Linq;

namespace soldier.Events
{
    public class EVT_CMOVE : FF7EventObject
    {
        public EVT_CMOVE() : base(eventOpCodes.EVT_CMOVE) { }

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

        internal override void DecodeData()
        {
            Params.Clear();

            // The high nibble is X's bank and the low nibble is Y's; a byte of 0x31 gives BankX 3
            // and BankY 1.
            Params.Add("BankX", Data[1] >> 4);
            Params.Add("BankY", Data[1] & 0x0F);

            Params.Add("ValueX", DecodeOper(Data, 2, zlen.Z_WORD, true));
            Params.Add("ValueY", DecodeOper(Data, 4, zlen.Z_WORD, true));
        }

        internal override void EncodeData()
        {
            Data = new byte[Size];
            var l = new List<byte>();

            l.Add((byte)OpCode);
            // Adding the shifted X bank to the Y bank matches the decode only while each bank fits
            // in four bits; X bank 3 and Y bank 1 give 0x31.
            l.Add((byte)(((byte)(int)X.Bank << 4) + (int)Y.Bank));
            l.AddRange(EncodeOper(X.Address, zlen.Z_WORD, true));
            l.AddRange(EncodeOper(Y.Address, zlen.Z_WORD, true));

            Data = l.ToArray();
        }

    }
}
