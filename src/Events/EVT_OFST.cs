/*
 * Reads and writes an event with a movement type and four two-byte operands, X, Y, Z and Speed,
 * whose four-bit banks are packed two to a byte. DecodeData fills Params from Data, the properties
 * wrap those entries, and EncodeData rebuilds Data in the same layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace soldier.Events
{
    public class EVT_OFST : FF7EventObject
    {
        #region Attributes

        public MvtType TypeMvt
        {
            get { return (MvtType)Params["Type"]; }
            set { Params["Type"] = (uint)value; }
        }

        public StrVariables X
        {
            // Each get builds a new StrVariables from Params, and only the setter writes back.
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

        public StrVariables Speed
        {
            get { return new StrVariables((eventBanks)Params["BankS"], Params["ValueS"]); }
            set { Params["BankS"] = (int)value.Bank; Params["ValueS"] = value.Address; }
        }

        #endregion

        #region Methods
        
        /// <summary>
        /// Object's constructor.
        /// </summary>
        public EVT_OFST()
            : base(eventOpCodes.EVT_OFST)
        {

        }        

        internal override void DecodeData()
        {
            Params.Clear();
            Params.Add("BankX", (long)(Data[1] >> 4));
            // Byte 1 packs X's bank high and Y's low, and byte 2 packs Z's bank high and Speed's
            // low; for example, 0x2A gives banks 2 and 10.
            Params.Add("BankY", Data[1] & 0x0f);

            Params.Add("BankZ", (long)(Data[2] >> 4));
            Params.Add("BankS", Data[2] & 0x0f);

            Params.Add("Type", Data[3]);

            // The operands take two bytes each at offsets 4, 6, 8 and 10. X, Y and Z pass true as
            // the last DecodeOper argument, and Speed passes false.
            Params.Add("ValueX", DecodeOper(Data, 4, zlen.Z_WORD, true));
            Params.Add("ValueY", DecodeOper(Data, 6, zlen.Z_WORD, true));

            Params.Add("ValueZ", DecodeOper(Data, 8, zlen.Z_WORD, true));
            Params.Add("ValueS", DecodeOper(Data, 10, zlen.Z_WORD, false));
        }

        internal override void EncodeData()
        {
            Data = new byte[Size];
            List<byte> lst = new List<byte>();
            lst.Add((byte)OpCode);
            // Reverses the nibble split: banks 2 and 10 give (2 << 4) + 10 = 0x2A, so each bank
            // must stay below 16.
            lst.Add((byte)(((byte)X.Bank << 4) + (int)Y.Bank));
            lst.Add((byte)(((byte)Z.Bank << 4) + (int)Speed.Bank));
            lst.Add((byte)TypeMvt);
            // The true/false arguments mirror those used in DecodeData for the same operands.
            lst.AddRange(EncodeOper(X.Address, zlen.Z_WORD, true));
            lst.AddRange(EncodeOper(Y.Address, zlen.Z_WORD, true));

            lst.AddRange(EncodeOper(Z.Address, zlen.Z_WORD, true));
            lst.AddRange(EncodeOper(Speed.Address, zlen.Z_WORD, false));

            // The length of the result comes from the list, not from Size.
            Data = lst.ToArray();
        }

        #endregion
    }
}
