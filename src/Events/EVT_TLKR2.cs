/*
 * Converts a one-operand command whose bank sits in byte 1 and whose word-sized value starts at
 * index 2. The Range property wraps those two entries, and EncodeData writes opcode, bank and
 * value back in the order DecodeData reads them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace soldier.Events
{
    public class EVT_TLKR2 : FF7EventObject
    {
        public EVT_TLKR2() : base(eventOpCodes.EVT_TLKR2) { }

        public StrVariables Range
        {
            get
            {
                return new StrVariables((eventBanks)Params["BankS"], Params["ValueS"]);
            }
            set
            {
                Params["BankS"] = (int)value.Bank;
                Params["ValueS"] = value.Address;
            }
        }

        internal override void DecodeData()
        {
            Params.Clear();

            Params.Add("BankS", Data[1]);

            // Since the value is word-sized, the command spans four bytes when the operand takes
            // two.
            Params.Add("ValueS", DecodeOper(Data, 2, zlen.Z_WORD, false));
        }

        internal override void EncodeData()
        {
            Data = new byte[Size];
            var l = new List<byte>();

            l.Add((byte)OpCode);
            l.Add((byte)Range.Bank);
            l.AddRange(EncodeOper(Range.Address, zlen.Z_WORD, false));

            Data = l.ToArray();
        }

    }

}
