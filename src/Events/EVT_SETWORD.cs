/*
 * Converts a copy-style command with a byte-wide destination and a word-wide source. Byte 1 packs
 * the destination bank in its high nibble and the source bank in its low nibble; the destination
 * value comes next at index 2 and the source word at index 3.
 */
using System.Collections.Generic;
using System.Linq;

namespace soldier.Events
{
    public class EVT_SETWORD : FF7EventObject
    {
        public EVT_SETWORD() : base(eventOpCodes.EVT_SETWORD) { }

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

            // The nibble order here is the reverse of the X/Y commands: source low, destination
            // high.
            Params.Add("SrcBank", Data[1] & 0x0F);
            Params.Add("DstBank", Data[1] >> 4);

            // The source is read from index 3, after the one-byte destination at index 2, even
            // though it is added to Params first.
            Params.Add("SrcValue", DecodeOper(Data, 3, zlen.Z_WORD, true));
            Params.Add("DstValue", DecodeOper(Data, 2, zlen.Z_BYTE, false));
        }

        internal override void EncodeData()
        {
            Data = new byte[Size];
            var l = new List<byte>();

            l.Add((byte)OpCode);
            l.Add((byte)((byte)(int)Destination.Bank << 4));
            l.AddRange(EncodeOper(Destination.Address, zlen.Z_BYTE, false));
            // The source bank is added into the low nibble of byte 1 after the destination has
            // been appended; with destination bank 2 and source bank 1 this gives 0x21.
            l[1] += (byte)(int)Source.Bank;
            l.AddRange(EncodeOper(Source.Address, zlen.Z_WORD, true));
            Data = l.ToArray();

        }

    }
}
