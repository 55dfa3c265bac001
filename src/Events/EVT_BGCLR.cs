/*
 * Converts a command that takes one byte-wide operand: a bank byte at index 1 followed by a single
 * value byte at index 2. The BackgroundArea property wraps the pair, and EncodeData writes them
 * back behind the opcode.
 */
using System.Collections.Generic;
using System.Linq;

namespace soldier.Events
{
    public class EVT_BGCLR : FF7EventObject
    {
        public EVT_BGCLR() : base(eventOpCodes.EVT_BGCLR) { }

        public StrVariables BackgroundArea
        {
            get
            {
                return new StrVariables((eventBanks)Params["Bank"], Params["Value"]);
            }
            set
            {
                Params["Bank"] = (int)value.Bank;
                Params["Value"] = value.Address;
            }
        }

        internal override void DecodeData()
        {
            Params.Clear();

            Params.Add("Bank", Data[1]);
            // Unlike the word operands in most of these commands, this one is read as Z_BYTE, so
            // the next field would start at index 3.
            Params.Add("Value", DecodeOper(Data, 2, zlen.Z_BYTE, false));
        }
        internal override void EncodeData()
        {
            Data = new byte[Size];
            var l = new List<byte>();

            l.Add((byte)OpCode);
            l.Add((byte)BackgroundArea.Bank);
            l.AddRange(EncodeOper(BackgroundArea.Address, zlen.Z_BYTE, false));
            Data = l.ToArray();

        }


    }
}
