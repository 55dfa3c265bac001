/*
 * Reads and writes an event with two two-byte operands, X and Y, whose four-bit banks share one
 * byte. DecodeData fills Params from Data, and EncodeData rebuilds Data from the X and Y
 * properties, which read and write those Params entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace soldier.Events
{
    public class EVT_SCR2D : FF7EventObject
    {
        #region Attributes
        
        public StrVariables X
        {
            get { return new StrVariables((eventBanks)Params["BankX"], Params["ValueX"]); }
            set { Params["BankX"] = (int)value.Bank; Params["ValueX"] = value.Address; }
        }

        public StrVariables Y
        {
            get { return new StrVariables((eventBanks)Params["BankY"], Params["ValueY"]); }
            set { Params["BankY"] = (int)value.Bank; Params["ValueY"] = value.Address; }
        }

        #endregion

        #region Methods
        
        /// <summary>
        /// Object's constructor.
        /// </summary>
        public EVT_SCR2D()
            : base(eventOpCodes.EVT_SCR2D)
        {

        }       

        internal override void DecodeData()
        {
            Params.Clear();
            Params.Add("BankX", (long)(Data[1] >> 4));
            // The high nibble is X's bank and the low nibble is Y's, so 0x12 gives banks 1 and 2.
            Params.Add("BankY", Data[1] & 0x0f);

            // The operands sit at offsets 2 and 4, right after the opcode and the bank byte.
            Params.Add("ValueX", DecodeOper(Data, 2, zlen.Z_WORD, true));
            Params.Add("ValueY", DecodeOper(Data, 4, zlen.Z_WORD, true));
        }

        internal override void EncodeData()
        {
            Data = new byte[Size];
            List<byte> lst = new List<byte>();
            lst.Add((byte)OpCode);
            // Banks 1 and 2 pack back as (1 << 4) + 2 = 0x12, so each bank must be below 16.
            lst.Add((byte)(((byte)X.Bank << 4) + (int)Y.Bank));
            lst.AddRange(EncodeOper(X.Address, zlen.Z_WORD, true));
            lst.AddRange(EncodeOper(Y.Address, zlen.Z_WORD, true));

            Data = lst.ToArray();
        }

        #endregion
    }
}
