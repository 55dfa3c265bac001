/*
 * Provides the layout for commands with one byte-wide destination operand: a bank in byte 1 and a
 * value byte at index 2. EVT_INC2i builds on it and adds a text form for display.
 */
using System.Collections.Generic;
using System.Linq;

namespace soldier.Events
{
    public class EVT_OPE2B : FF7EventObject
    {
        public EVT_OPE2B(eventOpCodes pOpCode) : base(pOpCode) { }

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

            // Only the low nibble is kept, so a byte of 0x25 yields bank 5.
            Params.Add("DstBank", Data[1] & 0x0F);
            Params.Add("DstValue", DecodeOper(Data, 2, zlen.Z_BYTE, false));
        }
        internal override void EncodeData()
        {
            Data = new byte[Size];
            var l = new List<byte>();
            l.Add((byte)OpCode);
            // The whole bank is written as byte 1, leaving the high nibble zero for banks below
            // 16, which is what the low-nibble read expects.
            l.Add((byte)Destination.Bank);
            l.AddRange(EncodeOper(Destination.Address, zlen.Z_BYTE, false));
            Data = l.ToArray();

        }

    }

    public class EVT_INC2i : EVT_OPE2B
    {
        public EVT_INC2i() : base(eventOpCodes.EVT_INC2i) { }

        /// <summary>
        /// The new modifier hides any inherited member of the same name; this one renders the
        /// destination through DecodeVariable followed by "++".
        /// </summary>
        public new static DataToStringFunc DataToStringPrototype = (EVT_INC2i pEvent) => string.Format("{0}++",DecodeVariable(pEvent.Destination));

        /// <summary>
        /// The delegate takes the concrete EVT_INC2i so the formatter can reach Destination without
        /// casting.
        /// </summary>
        public delegate string DataToStringFunc(EVT_INC2i pEvent);
    }
}
