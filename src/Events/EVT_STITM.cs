/*
 * Converts a command with two variables, an item tagged eValueType.Item and an amount. Their banks
 * share byte 1, a word operand for the item starts at offset 2, and a byte operand for the amount
 * starts at offset 4. DecodeData splits these into four Params entries, and EncodeData packs them
 * back in the same order.
 */
using System.Collections.Generic;
using System.Linq;

namespace soldier.Events
{
    public class EVT_STITM : FF7EventObject
    {
        public EVT_STITM()
            : base(eventOpCodes.EVT_STITM)
        {
        }

        public StrVariables ItemType
        {
            get { return new StrVariables((eventBanks)Params["BankT"], Params["ValueT"], eValueType.Item); }
            set { Params["BankT"] = (byte)value.Bank; Params["ValueT"] = value.Address; }
        }

        public StrVariables Amount
        {
            get { return new StrVariables((eventBanks)Params["BankA"], Params["ValueA"]); }
            set { Params["BankA"] = (byte)value.Bank; Params["ValueA"] = value.Address; }
        }

        internal override void DecodeData()
        {
            Params.Clear();
            // The high nibble is the item bank and the low nibble is the amount bank. For example,
            // 0x21 gives BankT 2 and BankA 1.
            Params.Add("BankT", (Data[1] >> 4));
            Params.Add("BankA", (Data[1] & 0x0F));
            Params.Add("ValueT", DecodeOper(Data, 2, zlen.Z_WORD, false));
            Params.Add("ValueA", DecodeOper(Data, 4, zlen.Z_BYTE, false));
        }

        internal override void EncodeData()
        {
            Data = new byte[Size];
            List<byte> finalData = new List<byte>();

            finalData.Add((byte)OpCode);
            // (2 << 4) + 1 rebuilds 0x21. Each bank must stay within 0–15, or it spills into the
            // other nibble.
            finalData.Add((byte)(((byte)ItemType.Bank << 4) + (byte)Amount.Bank));
            finalData.AddRange(EncodeOper(ItemType.Address, zlen.Z_WORD, false));

            finalData.AddRange(EncodeOper(Amount.Address, zlen.Z_BYTE, false));

            Data = finalData.ToArray();
        }
    }
}
