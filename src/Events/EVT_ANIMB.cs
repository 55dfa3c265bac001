/*
 * Event opcode with no operands: decoding leaves Params empty, and encoding writes only the opcode
 * byte into a buffer of Size bytes.
 */
namespace soldier.Events
{
    public class EVT_ANIMB
        : FF7EventObject
    {
        public EVT_ANIMB()
            : base(eventOpCodes.EVT_ANIMB)
        {
        }

        internal override void DecodeData()
        {
            Params.Clear();
        }

        internal override void EncodeData()
        {
            Data = new byte[Size];

            Data[0] = (byte)OpCode;
        }
    }
}
