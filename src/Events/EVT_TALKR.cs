/*
 * Holds a single range variable: a bank in byte 1 and a one-byte value in byte 2.
 */
using System.Collections.Generic;

namespace soldier.Events
{
    /// <summary>
    /// Event EVT_TALKR
    /// </summary>
    public class EVT_TALKR : FF7EventObject
    {
        public EVT_TALKR()
            : base(eventOpCodes.EVT_TALKR)
        { }

        public StrVariables Range
        {
            // Each read makes a new StrVariables; assign the property to change it.
            get { return new StrVariables((eventBanks)Params["BankS"], Params["ValueS"]); }
            set { Params["BankS"] = (int)value.Bank; Params["ValueS"] = value.Address; }
        }

        internal override void DecodeData()
        {
            Params.Clear();
            // The bank takes the whole of byte 1 rather than a nibble, and EncodeData writes it
            // back the same way, so values 0–255 round-trip.
            Params.Add("BankS", (long)Data[1]);
            Params.Add("ValueS", DecodeOper(Data, 2, zlen.Z_BYTE, false));
        }

        internal override void EncodeData()
        {
            Data = new byte[Size];
            List<byte> data = new List<byte>();
            data.Add((byte)OpCode);
            data.Add((byte)Range.Bank);
            data.AddRange(EncodeOper(Range.Address, zlen.Z_BYTE, false));
            Data = data.ToArray();
        }
    }
}
