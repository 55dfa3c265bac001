/*
 * Handles one bank-and-value operand exposed as Range: a whole bank byte at offset 1 and a
 * two-byte value from offset 2, kept in Params as BankS and ValueS and written back in the same
 * order.
 */
using System.Collections.Generic;

namespace soldier.Events {
    public class EVT_SLDR2 : FF7EventObject {
        public EVT_SLDR2() : base(eventOpCodes.EVT_SLDR2) { }
        public StrVariables Range {
            // Each get returns a new StrVariables, so only the setter updates Params.
            get { return new StrVariables((eventBanks)Params["BankS"],Params["ValueS"]); }
            set {
                Params["BankS"] = (long)value.Bank;
                Params["ValueS"] = value.Address;
            }
        }
        internal override void DecodeData() {
            Params.Clear();
            Params.Add("BankS", this.Data[1]);
            Params.Add("ValueS", DecodeOper(this.Data, 2, zlen.Z_WORD, false));
        }
        internal override void EncodeData() {
            this.Data = new byte[this.Size];
            var oData = new List<byte>();
            oData.Add((byte)this.OpCode);
            oData.Add((byte)Range.Bank);
            oData.AddRange(EncodeOper(Range.Address, zlen.Z_WORD, false));
            this.Data = oData.ToArray();
        }
    }
}
