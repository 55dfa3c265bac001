/*
 * Wait event that holds a 16-bit frame count, stored low byte first in bytes 1 and 2 after the
 * opcode.
 */
using soldier;
using System;

namespace soldier.Events
{
    public class EVT_WAIT : FF7EventObject
    {
        public EVT_WAIT() : base(eventOpCodes.EVT_WAIT)
        {
        }
        public UInt16 NbFrames
        {
            get
            {
                return (UInt16)Params["NbFrames"];
            }
            set
            {
                Params["NbFrames"] = (long)value;
            }
        }
        internal override void DecodeData()
        {
            Params.Clear();
            // Low byte first: bytes 0x2C and 0x01 decode to 44 + 1 * 256 = 300 frames.
            Params.Add("NbFrames", (long)(Data[1] + Data[2] * 256));
        }
        internal override void EncodeData()
        {
            Data = new byte[Size];
            Data[0] = (byte)OpCode;
            // Splits the count back into the same order, so 300 is written as 0x2C, 0x01.
            Data[1] = (byte)(NbFrames & 255);
            Data[2] = (byte)(NbFrames >> 8);
        }
    }
}
