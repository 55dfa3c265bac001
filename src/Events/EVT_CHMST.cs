/*
 * Converts a command that names one destination variable: byte 1 holds its bank and a one-byte
 * operand starts at offset 2. DecodeData splits these into the Bank and Value entries of Params,
 * and Destination wraps them as a StrVariables. EncodeData rebuilds opcode, bank and operand in a
 * list.
 */
using System.Collections.Generic;
using System.Linq;

namespace soldier.Events
{
    public class EVT_CHMST : FF7EventObject
    {
        public EVT_CHMST()
            : base(eventOpCodes.EVT_CHMST)
        {
        }

        public StrVariables Destination
        {
            get { return new StrVariables((eventBanks)Params["Bank"], Params["Value"]); }
            set { Params["Bank"] = (byte)value.Bank; Params["Value"] = value.Address; }
        }

        internal override void DecodeData()
        {
            Params.Clear();
            Params.Add("Bank", Data[1]);
            Params.Add("Value", DecodeOper(Data, 2, zlen.Z_BYTE, false));
        }

        internal override void EncodeData()
        {
            Data = new byte[Size];
            List<byte> finalData = new List<byte>();

            finalData.Add((byte)OpCode);
            finalData.Add((byte)Destination.Bank);
            finalData.AddRange(EncodeOper(Destination.Address, zlen.Z_BYTE, false));

            // This replaces the zeroed Size-length array, so the result's length comes from the
            // list, not from Size.
            Data = finalData.ToArray();
        }
    }
}
