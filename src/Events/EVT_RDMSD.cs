/*
 * Encodes an event that names one variable as a bank in the low nibble of byte 1 and a one-byte
 * value in byte 2.
 */
using System.Collections.Generic;

namespace soldier.Events
{
    /// <summary>
    /// Event EVT_RDMSD
    /// </summary>
    public class EVT_RDMSD : FF7EventObject
    {
        public EVT_RDMSD()
            : base(eventOpCodes.EVT_RDMSD)
        { }

        public StrVariables Seed
        {
            get { return new StrVariables((eventBanks)Params["DstBank"], Params["DstValue"]); }
            set { Params["DstBank"] = (int)value.Bank; Params["DstValue"] = value.Address; }
        }

        internal override void DecodeData()
        {
            Params.Clear();
            // Only the low nibble is kept, while EncodeData writes the bank as the whole byte, so
            // a bank above 15 would not survive a round trip.
            Params.Add("DstBank", (long)(Data[1] & 15));
            Params.Add("DstValue", DecodeOper(Data, 2, zlen.Z_BYTE, false));
        }

        internal override void EncodeData()
        {
            Data = new byte[Size];
            List<byte> data = new List<byte>();
            data.Add((byte)OpCode);
            data.Add((byte)Seed.Bank);
            data.AddRange(EncodeOper(Seed.Address, zlen.Z_BYTE, false));
            Data = data.ToArray();
        }
    }
}
