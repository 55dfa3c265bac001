/*
 * Models an instruction holding a 16-bit triangle id and a switch byte. The triangle is
 * little-endian across Data[1] and Data[2], and Crossing reads the switch as true when it is 0 and
 * false otherwise.
 */
using System;

namespace soldier.Events
{
    public class EVT_IDLCK : FF7EventObject
    {
        public EVT_IDLCK() : base(eventOpCodes.EVT_IDLCK) { }

        public UInt16 Triangle
        {
            get { return (UInt16)Params["Triangle"]; }
            set { Params["Triangle"] = (long)value; }
        }

        public bool Crossing
        {
            get { return Params["Switch"] == 0; }
            // Inverted mapping: true stores 0 and false stores 1.
            set { Params["Switch"] = (value ? 0 : 1); }
        }

        // Méthodes internes
        internal override void DecodeData()
        {
            Params.Clear();

            // Low byte first: Data[1] 0x34 and Data[2] 0x12 give 0x1234.
            Params.Add("Triangle", (Data[2] << 8) + Data[1]);
            Params.Add("Switch", (long)Data[3]);
        }

        internal override void EncodeData()
        {
            Data = new byte[Size];
            Data[0] = (byte)OpCode;

            Data[1] = (byte)(Triangle & 0xFF);
            // Splits 0x1234 back into 0x34 at Data[1] and 0x12 at Data[2].
            Data[2] = (byte)(Triangle >> 8);
            Data[3] = (byte)Params["Switch"];
        }
    }
}
