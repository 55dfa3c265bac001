/*
 * Models one event instruction with a single speed operand, stored as a bank byte followed by a
 * word value. DecodeData splits the raw bytes into the Params entries BankS and ValueS, Speed
 * reads and writes those entries, and EncodeData rebuilds the bytes from Speed.
 */
using System.Collections.Generic;

namespace soldier.Events
{
    public class EVT_ASPED : FF7EventObject
    {
        public EVT_ASPED() : base(eventOpCodes.EVT_ASPED) { }

        public StrVariables Speed
        {
            get { return new StrVariables((eventBanks)Params["BankS"], Params["ValueS"]); }
            set { Params["BankS"] = (long)value.Bank; Params["ValueS"] = value.Address; }
        }

        // Méthodes internes
        internal override void DecodeData()
        {
            Params.Clear();

            // The whole of Data[1] is the bank here, not a nibble as in events that pack two banks
            // into one byte.
            Params.Add("BankS", (long)Data[1]);
            Params.Add("ValueS", DecodeOper(Data, 2, zlen.Z_WORD, false));
        }

        internal override void EncodeData()
        {
            Data = new byte[Size];
            var data = new List<byte>();
            data.Add((byte)OpCode);

            data.Add((byte)Speed.Bank);
            data.AddRange(EncodeOper(Speed.Address, zlen.Z_WORD, false));

            // The output length comes from the list, so the Size-length array allocated above is
            // replaced.
            Data = data.ToArray();
        }
    }
}
