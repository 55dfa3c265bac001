/*
 * Reads and writes an item type and an amount, each a bank plus a value. Both banks share byte 1,
 * then come a two-byte item value at offset 2 and a one-byte amount at offset 4. EncodeData emits
 * the same layout that DecodeData reads, so the two must change together.
 */
using System.Collections.Generic;

namespace soldier.Events {
    public class EVT_DLITM : FF7EventObject {
        public EVT_DLITM() : base(eventOpCodes.EVT_DLITM) { }

        public StrVariables ItemType {
            get { return new StrVariables((eventBanks)Params["BankT"],Params["ValueT"],eValueType.Item); }
            set {
                Params["BankT"] = (long)value.Bank;
                Params["ValueT"] = value.Address;
            }
        }

        public StrVariables Amount {
            get { return new StrVariables((eventBanks)Params["BankA"],Params["ValueA"]); }
            set {
                Params["BankA"] = (long)value.Bank;
                Params["ValueA"] = value.Address;
            }
        }

        internal override void DecodeData() {
            Params.Clear();
            // Byte 1 splits into nibbles: for example, 0x21 gives item bank 2 and amount bank 1.
            Params.Add("BankT", this.Data[1] >> 4);
            Params.Add("BankA", this.Data[1] & 0xf);
            Params.Add("ValueT", DecodeOper(this.Data, 2, zlen.Z_WORD, false));
            Params.Add("ValueA", DecodeOper(this.Data, 4, zlen.Z_BYTE, false));
        }

        internal override void EncodeData() {
            this.Data = new byte[this.Size];
            var oData = new List<byte>();
            oData.Add((byte)this.OpCode);
            // Rebuilds the nibble pair as (2 << 4) + 1 = 0x21, so each bank must be 0 to 15 to
            // keep the two nibbles apart.
            oData.Add((byte)(((byte)ItemType.Bank << 4) + (byte)Amount.Bank));
            oData.AddRange(EncodeOper(ItemType.Address, zlen.Z_WORD,false));
            oData.AddRange(EncodeOper(Amount.Address, zlen.Z_BYTE,false));
            this.Data = oData.ToArray();
        }
    }
}
