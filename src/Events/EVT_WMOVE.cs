/*
 * Models a window move instruction with a window id byte followed by 16-bit X and Y positions.
 * Each position is stored low byte first. DecodeData builds the 16-bit values into Params, and
 * EncodeData splits them back into bytes.
 */
using System;

namespace soldier.Events
{
    public class EVT_WMOVE : FF7EventObject
    {
        public EVT_WMOVE() : base(eventOpCodes.EVT_WMOVE) { }

        public byte IdWindow
        {
            get { return (byte)Params["IdWindow"]; }
            set { Params["IdWindow"] = (long)value; }
        }

        public UInt16 X
        {
            get { return (UInt16)Params["X"]; }
            set { Params["X"] = (long)value; }
        }

        public UInt16 Y
        {
            get { return (UInt16)Params["Y"]; }
            set { Params["Y"] = (long)value; }
        }

        // Méthodes internes
        internal override void DecodeData()
        {
            Params.Clear();

            Params.Add("IdWindow", (long)Data[1]);
            // Little-endian: Data[2] 0x40 and Data[3] 0x01 give 0x40 + 0x100 = 320.
            Params.Add("X", Data[2] + Data[3] * 0x100);
            Params.Add("Y", Data[4] + Data[5] * 0x100);
        }

        internal override void EncodeData()
        {
            Data = new byte[Size];
            Data[0] = (byte)OpCode;

            Data[1] = (byte)Params["IdWindow"];
            // Splits 320 back into 320 & 0xFF = 0x40 and 320 >> 8 = 0x01.
            Data[2] = (byte)(Params["X"] & 0xFF);
            Data[3] = (byte)(Params["X"] >> 0x8);
            // Y follows the same split at offsets 4 and 5, directly after X.
            Data[4] = (byte)(Params["Y"] & 0xFF);
            Data[5] = (byte)(Params["Y"] >> 0x8);
        }
    }
}
