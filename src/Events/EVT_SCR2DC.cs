/*
 * Models a 2D scroll instruction with X, Y and speed operands, each a bank plus a word value.
 * Data[1] packs the X and Y banks, and the speed bank is the high nibble of Data[2]. The words
 * follow at offsets 3, 5 and 7. DecodeData and EncodeData use these offsets, and the properties
 * join or split each bank and value through Params.
 */
using System.Collections.Generic;

namespace soldier.Events
{
    public class EVT_SCR2DC : FF7EventObject
    {
        public EVT_SCR2DC() : base(eventOpCodes.EVT_SCR2DC) { }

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

        public StrVariables Speed
        {
            get { return new StrVariables((eventBanks)Params["BankS"], Params["ValueS"]); }
            set { Params["BankS"] = (long)value.Bank; Params["ValueS"] = value.Address; }
        }

        // Méthodes internes
        internal override void DecodeData()
        {
            Params.Clear();

            Params.Add("BankX", (long)(Data[1] >> 4));
            // For example, Data[1] 0x21 gives BankX 2 and BankY 1.
            Params.Add("BankY", (long)(Data[1] & 15));

            // Only the high nibble of Data[2] is read, so its low four bits are not kept in
            // Params.
            Params.Add("BankS", (long)(Data[2] >> 4));

            Params.Add("ValueX", DecodeOper(Data, 3, zlen.Z_WORD, true));
            Params.Add("ValueY", DecodeOper(Data, 5, zlen.Z_WORD, true));

            Params.Add("ValueS", DecodeOper(Data, 7, zlen.Z_WORD, false));
        }

        internal override void EncodeData()
        {
            Data = new byte[Size];
            var lstByte = new List<byte>();
            lstByte.Add((byte)OpCode);

            lstByte.Add((byte)(((byte)X.Bank << 4) + (byte)Y.Bank));
            // The low nibble is written as zero, so any low bits that were decoded are not
            // restored.
            lstByte.Add((byte)((byte)Speed.Bank << 4));

            // The three words go at offsets 3, 5 and 7, after the opcode and the two bank bytes.
            lstByte.AddRange(EncodeOper(X.Address, zlen.Z_WORD, true));
            lstByte.AddRange(EncodeOper(Y.Address, zlen.Z_WORD, true));
            lstByte.AddRange(EncodeOper(Speed.Address, zlen.Z_WORD, true));

            Data = lstByte.ToArray();
        }
    }
}
