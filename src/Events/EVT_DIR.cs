/*
 * Event opcode that sets a direction taken from a variable. Byte 1 is the bank and byte 2 the
 * value, which is read and written as a one-byte operand through DecodeOper and EncodeOper. The
 * Direction property maps both onto the Params entries from which EncodeData rebuilds Data.
 */
using System.Collections.Generic;
using System.Linq;

namespace soldier.Events
{
    public class EVT_DIR
        : FF7EventObject
    {
        public EVT_DIR()
            : base(eventOpCodes.EVT_DIR)
        {
        }

        public StrVariables Direction
        {
            get
            {
                return new StrVariables(
                    (eventBanks)Params["Bank"],
                    Params["Value"]);
            }
            set
            {
                Params["Bank"] = (long)value.Bank;
                Params["Value"] = value.Address;
            }
        }

        internal override void DecodeData()
        {
            Params.Clear();
            // The whole of byte 1 is the bank here, unlike opcodes that pack two banks into
            // nibbles.
            Params.Add("Bank", Data[1]);
            Params.Add("Value", DecodeOper(Data, 2, zlen.Z_BYTE, false));
        }

        internal override void EncodeData()
        {
            Data = new byte[Size];

            // Build content.
            List<byte> l_lstData = new List<byte>();
            l_lstData.Add((byte)OpCode);
            l_lstData.Add((byte)Direction.Bank);
            l_lstData.AddRange(EncodeOper((long)Direction.Address, zlen.Z_BYTE, false));
            Data = l_lstData.ToArray();
        }
    }
}
