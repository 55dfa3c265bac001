/*
 * Encodes an event that names four variables, X, Y, Z and a triangle id, as bank-and-value pairs.
 * Bank nibbles fill bytes 1 and 2 in the order X, Y, Z, triangle id, high nibble first. Each value
 * is a two-byte word, at offsets 3, 5, 7 and 9, giving 11 bytes.
 */
using System.Collections.Generic;

namespace soldier.Events
{
    /// <summary>
    /// Event EVT_XYZI
    /// </summary>
    public class EVT_XYZI : FF7EventObject
    {
        public EVT_XYZI()
            : base(eventOpCodes.EVT_XYZI)
        { }

        public StrVariables X
        {
            // Each read constructs a new StrVariables from Params, so members changed on it do not
            // persist; set the property itself.
            get { return new StrVariables((eventBanks)Params["BankX"], Params["ValueX"]); }
            set { Params["BankX"] = (int)value.Bank; Params["ValueX"] = value.Address; }
        }

        public StrVariables Y
        {
            get { return new StrVariables((eventBanks)Params["BankY"], Params["ValueY"]); }
            set { Params["BankY"] = (int)value.Bank; Params["ValueY"] = value.Address; }
        }

        public StrVariables Z
        {
            get { return new StrVariables((eventBanks)Params["BankZ"], Params["ValueZ"]); }
            set { Params["BankZ"] = (int)value.Bank; Params["ValueZ"] = value.Address; }
        }

        public StrVariables TriangleId
        {
            get { return new StrVariables((eventBanks)Params["BankI"], Params["ValueI"]); }
            set { Params["BankI"] = (int)value.Bank; Params["ValueI"] = value.Address; }
        }

        internal override void DecodeData()
        {
            Params.Clear();
            Params.Add("BankX", (long)(Data[1] >> 4));
            Params.Add("BankY", (long)(Data[1] & 15));
            Params.Add("BankZ", (long)(Data[2] >> 4));
            Params.Add("BankI", (long)(Data[2] & 15));
            Params.Add("ValueX", DecodeOper(Data, 3, zlen.Z_WORD, true));
            Params.Add("ValueY", DecodeOper(Data, 5, zlen.Z_WORD, true));
            Params.Add("ValueZ", DecodeOper(Data, 7, zlen.Z_WORD, true));
            // Same word width as the coordinates, but the last DecodeOper flag is false here while
            // X, Y and Z pass true; EncodeData passes the same flags, so each field round-trips.
            Params.Add("ValueI", DecodeOper(Data, 9, zlen.Z_WORD, false));
        }

        internal override void EncodeData()
        {
            Data = new byte[Size];
            List<byte> data = new List<byte>();
            data.Add((byte)OpCode);
            data.Add((byte)(((byte)X.Bank << 4) + (byte)Y.Bank));
            // Example: Z bank 4 and triangle id bank 0 give byte 0x40.
            data.Add((byte)(((byte)Z.Bank << 4) + (byte)TriangleId.Bank));
            data.AddRange(EncodeOper(X.Address, zlen.Z_WORD, true));
            data.AddRange(EncodeOper(Y.Address, zlen.Z_WORD, true));
            data.AddRange(EncodeOper(Z.Address, zlen.Z_WORD, true));
            data.AddRange(EncodeOper(TriangleId.Address, zlen.Z_WORD, false));
            Data = data.ToArray();
        }
    }
}
