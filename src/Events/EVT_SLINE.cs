/*
 * Models a line instruction defined by two 3D points, a and b, where each coordinate is a bank
 * plus a word value. The six banks are packed as nibble pairs into Data[1] to Data[3] in the order
 * Xa, Ya, Za, Xb, Yb, Zb. The six words follow at even offsets from 4 to 14. DecodeData writes
 * these into Params under BankXa to ValueZb, and the six StrVariables properties join each bank to
 * its value. EncodeData reads the properties back in the same order to rebuild the 16 bytes. The
 * property names, Params keys and offsets must all stay aligned across the two methods.
 */
using System.Collections.Generic;

namespace soldier.Events
{
    public class EVT_SLINE : FF7EventObject
    {
        public EVT_SLINE() : base(eventOpCodes.EVT_SLINE) { }
        
        public StrVariables Xa
        {
            get { return new StrVariables((eventBanks)Params["BankXa"], Params["ValueXa"]); }
            set { Params["BankXa"] = (long)value.Bank; Params["ValueXa"] = value.Address; }
        }

        public StrVariables Ya
        {
            get { return new StrVariables((eventBanks)Params["BankYa"], Params["ValueYa"]); }
            set { Params["BankYa"] = (long)value.Bank; Params["ValueYa"] = value.Address; }
        }

        public StrVariables Za
        {
            get { return new StrVariables((eventBanks)Params["BankZa"], Params["ValueZa"]); }
            set { Params["BankZa"] = (long)value.Bank; Params["ValueZa"] = value.Address; }
        }

        public StrVariables Xb
        {
            get { return new StrVariables((eventBanks)Params["BankXb"], Params["ValueXb"]); }
            set { Params["BankXb"] = (long)value.Bank; Params["ValueXb"] = value.Address; }
        }

        public StrVariables Yb
        {
            get { return new StrVariables((eventBanks)Params["BankYb"], Params["ValueYb"]); }
            set { Params["BankYb"] = (long)value.Bank; Params["ValueYb"] = value.Address; }
        }

        public StrVariables Zb
        {
            get { return new StrVariables((eventBanks)Params["BankZb"], Params["ValueZb"]); }
            set { Params["BankZb"] = (long)value.Bank; Params["ValueZb"] = value.Address; }
        }

        // Méthodes internes
        internal override void DecodeData()
        {
            Params.Clear();

            // A pair crosses bytes here: Data[2] holds Za in its high nibble and Xb in its low
            // nibble.
            Params.Add("BankXa", (long)(Data[1] >> 4));
            Params.Add("BankYa", (long)(Data[1] & 15));
            // For example, Data[1] 0x12, Data[2] 0x34 and Data[3] 0x56 give banks 1 to 6 for Xa,
            // Ya, Za, Xb, Yb and Zb.
            Params.Add("BankZa", (long)(Data[2] >> 4));
            Params.Add("BankXb", (long)(Data[2] & 15));
            Params.Add("BankYb", (long)(Data[3] >> 4));
            Params.Add("BankZb", (long)(Data[3] & 15));

            // Each word takes two bytes, so the values for point a sit at 4, 6 and 8 and those for
            // point b at 10, 12 and 14.
            Params.Add("ValueXa", DecodeOper(Data, 4, zlen.Z_WORD, true));
            Params.Add("ValueYa", DecodeOper(Data, 6, zlen.Z_WORD, true));
            Params.Add("ValueZa", DecodeOper(Data, 8, zlen.Z_WORD, true));
            Params.Add("ValueXb", DecodeOper(Data, 10, zlen.Z_WORD, true));
            Params.Add("ValueYb", DecodeOper(Data, 12, zlen.Z_WORD, true));
            Params.Add("ValueZb", DecodeOper(Data, 14, zlen.Z_WORD, true));
        }

        internal override void EncodeData()
        {
            Data = new byte[Size];
            var lstByte = new List<byte>();
            lstByte.Add((byte)OpCode);
            
            // Rebuilds each nibble pair, for example Xa bank 1 with Ya bank 2 as 0x12; each bank
            // must fit in four bits.
            lstByte.Add((byte)(((byte)Xa.Bank << 4) + (byte)Ya.Bank));
            lstByte.Add((byte)(((byte)Za.Bank << 4) + (byte)Xb.Bank));
            lstByte.Add((byte)(((byte)Yb.Bank << 4) + (byte)Zb.Bank));

            // The words are appended in the same Xa-to-Zb order used for decoding, which places
            // each one at its expected offset.
            lstByte.AddRange(EncodeOper(Xa.Address, zlen.Z_WORD, true));
            lstByte.AddRange(EncodeOper(Ya.Address, zlen.Z_WORD, true));
            lstByte.AddRange(EncodeOper(Za.Address, zlen.Z_WORD, true));
            lstByte.AddRange(EncodeOper(Xb.Address, zlen.Z_WORD, true));
            lstByte.AddRange(EncodeOper(Yb.Address, zlen.Z_WORD, true));
            lstByte.AddRange(EncodeOper(Zb.Address, zlen.Z_WORD, true));

            Data = lstByte.ToArray();
        }
    }
}
