/*
 * Provides the shared layout for commands with two byte-wide operands, of which EVT_MUL is one.
 * Byte 1 packs the destination bank high and the source bank low, the destination byte sits at
 * index 2 and the source byte at index 3. Subclasses only choose the opcode; decoding, encoding
 * and the Source and Destination properties all come from here.
 */
using System.Collections.Generic;
using System.Linq;

namespace soldier.Events
{
    public class EVT_OPEB : FF7EventObject
    {
        /// <summary>
        /// The opcode comes from the subclass, so one class serves every command with this layout.
        /// </summary>
        public EVT_OPEB(eventOpCodes pOpCode) : base(pOpCode) { }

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

            // A byte of 0x31 gives SrcBank 1 and DstBank 3.
            Params.Add("SrcBank", Data[1] & 0x0F);
            Params.Add("DstBank", Data[1] >> 4);
            Params.Add("SrcValue", DecodeOper(Data, 3, zlen.Z_BYTE, false));
            Params.Add("DstValue", DecodeOper(Data, 2, zlen.Z_BYTE, false));
        }

        internal override void EncodeData()
        {
            Data = new byte[Size];
            var l = new List<byte>();
            l.Add((byte)OpCode);
            l.Add((byte)((byte)Destination.Bank << 4));
            l.AddRange(EncodeOper(Destination.Address, zlen.Z_BYTE, false));
            // Adding the source bank to a byte whose low nibble is still zero fills that nibble,
            // as long as the bank is below 16.
            l[1] += (byte)Source.Bank;
            l.AddRange(EncodeOper(Source.Address, zlen.Z_BYTE, false));
            Data = l.ToArray();

        }

    }

    /// <summary>
    /// Reuses the two-byte-operand layout with its own opcode.
    /// </summary>
    public class EVT_MUL : EVT_OPEB
    {
        public EVT_MUL() : base(eventOpCodes.EVT_MUL) { }
    }
}
