/*
 * Event with a two-byte opcode and one speed byte. Decoding reads only byte 3 into "Speed";
 * encoding writes the opcode, a zero at byte 2, then Speed at byte 3.
 */
using soldier;

namespace soldier.Events
{
    public class EVT_SPECIAL_SMSPD : FF7EventObject
    {
        public EVT_SPECIAL_SMSPD() : base(eventOpCodes.EVT_SPECIAL_SMSPD)
        {
        }
        public byte Speed
        {
            get
            {
                return (byte)Params["Speed"];
            }
            set
            {
                Params["Speed"] = (long)value;
            }
        }
        internal override void DecodeData()
        {
            Params.Clear();
            Params.Add("Speed", (long)Data[3]);
        }
        internal override void EncodeData()
        {
            Data = new byte[Size];
            // The opcode is written high byte first, so an opcode of 0x1234 becomes 0x12 followed
            // by 0x34.
            Data[0] = (byte)(((ushort)OpCode) >> 8);
            Data[1] = (byte)(((ushort)OpCode) & 255);
            Data[2] = 0;
            Data[3] = ((byte)Params["Speed"]);
        }
    }
}
