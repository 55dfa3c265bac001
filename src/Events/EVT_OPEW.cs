/*
 * Provides the layout for two-operand commands whose destination is a byte and whose source is a
 * word, with EVT_DIV2 as one user. Byte 1 holds the destination bank high and the source bank low,
 * the destination byte is at index 2 and the source word starts at index 3.
 */
using System.Collections.Generic;
using System.Linq;

namespace soldier.Events
{
    public class EVT_OPEW : FF7EventObject
    {
        public EVT_OPEW(eventOpCodes pOpCode) : base(pOpCode) { }

        public StrVariables Source
        {
            get
            {
                return new StrVariables((eventBanks)Params["SrcBank"], Params["SrcValue"]);
            }
            set
            {
                Params["SrcBank"] = (int)value.Bank;
                Params["SrcValue"] = value.Address;
            }
        }

        public StrVariables Destination
        {
            get
            {
                return new StrVariables((eventBanks)Params["DstBank"], Params["DstValue"]);
            }
            set
            {
                Params["DstBank"] = (int)value.Bank;
                Params["DstValue"] = value.Address;
            }
        }

        internal override void DecodeData()
        {
            Params.Clear();

            Params.Add("SrcBank", Data[1] & 0x0F);
            Params.Add("DstBank", Data[1] >> 4);
            // The destination comes first in the byte stream, so the source word starts right
            // after it at index 3.
            Params.Add("DstValue", DecodeOper(Data, 2, zlen.Z_BYTE, false));
            Params.Add("SrcValue", DecodeOper(Data, 3, zlen.Z_WORD, true));
        }

        internal override void EncodeData()
        {
            Data = new byte[Size];
            var l = new List<byte>();

            l.Add((byte)OpCode);
            l.Add((byte)((byte)Destination.Bank << 4));
            l.AddRange(EncodeOper(Destination.Address, zlen.Z_BYTE, false));
            // The source bank is merged into the low nibble of byte 1 by adding it; banks of 16 or
            // more would carry into the destination's nibble.
            l[1] += (byte)Source.Bank;
            l.AddRange(EncodeOper(Source.Address, zlen.Z_WORD, true));
            Data = l.ToArray();

        }

    }

    /// <summary>
    /// Reuses the byte-destination, word-source layout with its own opcode.
    /// </summary>
    public class EVT_DIV2 : EVT_OPEW
    {
        public EVT_DIV2() : base(eventOpCodes.EVT_DIV2) { }
    }
}
