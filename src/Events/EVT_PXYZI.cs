/*
 * Models an instruction with four variable operands (X, Y, Z and a triangle id) and one party
 * member. Data[1] and Data[2] each pack two four-bit banks, Data[3] is the party member, and
 * Data[4] to Data[7] are the four one-byte values. DecodeData fills Params with those pieces. The
 * StrVariables properties join each bank to its value and split them again on set. EncodeData
 * writes them back in the same order, so the properties and Params keys must stay in step with the
 * offsets in both methods.
 */
using System.Collections.Generic;

namespace soldier.Events
{
    public class EVT_PXYZI : FF7EventObject
    {
        public EVT_PXYZI() : base(eventOpCodes.EVT_PXYZI) { }

        public StrVariables X
        {
            get { return new StrVariables((eventBanks)Params["BankX"], Params["ValueX"]); }
            set { Params["BankX"] = (long)value.Bank; Params["ValueX"] = value.Address; }
        }

        public StrVariables Y
        {
            get { return new StrVariables((eventBanks)Params["BankY"], Params["ValueY"]); }
            set { Params["BankY"] = (long)value.Bank; Params["ValueY"] = value.Address; }
        }

        public StrVariables Z
        {
            get { return new StrVariables((eventBanks)Params["BankZ"], Params["ValueZ"]); }
            set { Params["BankZ"] = (long)value.Bank; Params["ValueZ"] = value.Address; }
        }

        public StrVariables TriangleId
        {
            get { return new StrVariables((eventBanks)Params["BankI"], Params["ValueI"]); }
            set { Params["BankI"] = (long)value.Bank; Params["ValueI"] = value.Address; }
        }

        public PartyMember Member
        {
            get { return (PartyMember)Params["Party"]; }
            set { Params["Party"] = (long)value; }
        }

        // Méthodes internes
        internal override void DecodeData()
        {
            Params.Clear();

            // High nibble first: Data[1] 0x12 and Data[2] 0x30 give BankX 1, BankY 2, BankZ 3 and
            // BankI 0.
            Params.Add("BankX", (long)(Data[1] >> 4));
            Params.Add("BankY", (long)(Data[1] & 15));
            Params.Add("BankZ", (long)(Data[2] >> 4));
            Params.Add("BankI", (long)(Data[2] & 15));
            Params.Add("Party", (long)Data[3]);

            // Each value is Z_BYTE, so the offsets advance by one, from 4 through 7.
            Params.Add("ValueX", DecodeOper(Data, 4, zlen.Z_BYTE, false));
            Params.Add("ValueY", DecodeOper(Data, 5, zlen.Z_BYTE, false));
            Params.Add("ValueZ", DecodeOper(Data, 6, zlen.Z_BYTE, false));
            Params.Add("ValueI", DecodeOper(Data, 7, zlen.Z_BYTE, false));
        }

        internal override void EncodeData()
        {
            Data = new byte[Size];

            var lstByte = new List<byte>();
            lstByte.Add((byte)OpCode);

            // Repacks the pairs, for example X bank 1 and Y bank 2 into 0x12; each bank must fit
            // in four bits.
            lstByte.Add((byte)(((byte)X.Bank << 4) + (byte)Y.Bank));
            lstByte.Add((byte)(((byte)Z.Bank << 4) + (byte)TriangleId.Bank));
            // The member byte must come before the four values to land at Data[3].
            lstByte.Add((byte)Member);
            
            lstByte.AddRange(EncodeOper(X.Address, zlen.Z_BYTE, false));
            lstByte.AddRange(EncodeOper(Y.Address, zlen.Z_BYTE, false));
            lstByte.AddRange(EncodeOper(Z.Address, zlen.Z_BYTE, false));
            lstByte.AddRange(EncodeOper(TriangleId.Address, zlen.Z_BYTE, false));

            Data = lstByte.ToArray();
        }
    }
}
