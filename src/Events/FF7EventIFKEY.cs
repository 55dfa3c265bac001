/*
 * Key-test conditional events made of a 16-bit button mask stored high byte first in bytes 1 and
 * 2, and a one-byte jump at byte 3. The jump is resolved by adding 3 before SearchTargetEvent.
 * EVT_IFKEY and EVT_IFKEYOFF share this layout and differ only in opcode.
 */
using soldier;
using System;

namespace soldier.Events
{
    public abstract class FF7EventIFKEY : FF7EventObjectFlow
    {
        protected FF7EventIFKEY(eventOpCodes pOpCode) : base(pOpCode)
        {
            EventType = eventFlowTypes.IF;
        }
        public Buttons Buttons
        {
            get
            {
                return (Buttons)((UInt16)Params["Buttons"]);
            }
            set
            {
                Params["Buttons"] = (long)(UInt16)value;
            }
        }
        internal override void DecodeData()
        {
            Params.Clear();
            // High byte first, unlike the little-endian fields elsewhere: bytes 0x01, 0x08 give
            // 0x0108 = 264.
            Params.Add("Buttons", (long)(Data[1] * 256 + Data[2]));
            ushort SearchJump = Data[3];
            SearchJump += 3;
            SearchTargetEvent(SearchJump, false);
        }
        internal override void EncodeData()
        {
            Data = new byte[Size];
            Data[0] = (byte)OpCode;
            Data[1] = (byte)(Params["Buttons"] >> 8);
            Data[2] = (byte)(Params["Buttons"] & 255);
            // Only the low byte of the distance is written; a zero distance leaves byte 3 at 0.
            ushort lJump = CalculateJump(false);
            if (lJump > 0)
            {
                Data[3] = (byte)(lJump & 255);
            }
        }
    }
    public class EVT_IFKEY : FF7EventIFKEY
    {
        public EVT_IFKEY() : base(eventOpCodes.EVT_IFKEY)
        {
        }
    }
    public class EVT_IFKEYOFF : FF7EventIFKEY
    {
        public EVT_IFKEYOFF() : base(eventOpCodes.EVT_IFKEYOFF)
        {
        }
    }
}
