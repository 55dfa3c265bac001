/*
 * Converts a command with one variable, tagged eValueType.Field: byte 1 holds its bank and a
 * one-byte operand is decoded from offset 2. DecodeData fills Params with the Bank and Value
 * entries, and FieldId reads them back. EncodeData writes opcode, bank and operand, and the final
 * array's length comes from that list.
 */
using System.Collections.Generic;
using System.Linq;

namespace soldier.Events
{
    public class EVT_LSTMP : FF7EventObject
    {
        public EVT_LSTMP()
            : base(eventOpCodes.EVT_LSTMP)
        {
        }

        public StrVariables FieldId
        {
            get { return new StrVariables((eventBanks)Params["Bank"], Params["Value"], eValueType.Field); }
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
            finalData.Add((byte)FieldId.Bank);
            finalData.AddRange(EncodeOper(FieldId.Address, zlen.Z_BYTE, false));

            Data = finalData.ToArray();
        }
    }
}
