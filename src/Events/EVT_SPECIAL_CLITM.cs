/*
 * Carries no parameters. EncodeData writes the two-byte opcode high byte first into Data[0] and
 * Data[1], so Size must be at least 2.
 */
namespace soldier.Events
{
    public class EVT_SPECIAL_CLITM : FF7EventObject
    {
        public EVT_SPECIAL_CLITM()
            : base(eventOpCodes.EVT_SPECIAL_CLITM)
        {
        }

        internal override void DecodeData()
        {
            Params.Clear();
        }

        internal override void EncodeData()
        {
            Data = new byte[Size];
            Data[0] = (byte)((ushort)OpCode >> 8);
            Data[1] = (byte)((ushort)OpCode & 0x00FF);
        }
    }
}
