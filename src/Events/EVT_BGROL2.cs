/*
 * Handles one bank-and-value operand exposed as BackgroundArea: a whole bank byte at offset 1 and
 * a one-byte value at offset 2, kept in Params as BankX and ValueX and written back in that order.
 */
using System.Collections.Generic;

namespace soldier.Events {
    public class EVT_BGROL2 : FF7EventObject {
        public EVT_BGROL2() : base(eventOpCodes.EVT_BGROL2) { }
        public StrVariables BackgroundArea {
            // Each get builds a new StrVariables, so edits reach Params only through the setter.
            get { return new StrVariables((eventBanks)Params["BankX"], Params["ValueX"]); }
            set {
                Params["BankX"] = (long)value.Bank;
                Params["ValueX"] = value.Address;
            }
        }
        internal override void DecodeData() {
            Params.Clear();
            Params.Add("BankX", this.Data[1]);
            Params.Add("ValueX", DecodeOper(this.Data,2,zlen.Z_BYTE,false));
        }
        internal override void EncodeData() {
            this.Data = new byte[this.Size];
            var oData = new List<byte>();
            oData.Add((byte)this.OpCode);
            oData.Add((byte)BackgroundArea.Bank);
            oData.AddRange(EncodeOper(BackgroundArea.Address, zlen.Z_BYTE, false));
            this.Data = oData.ToArray();
        }
    }
}
