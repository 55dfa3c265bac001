/*
 * Turns a parameterless command into bytes and back: decoding only empties Params, and encoding
 * writes just the opcode into a Size-long array.
 */
namespace soldier.Events
{
    public class EVT_NOP : FF7EventObject
    {
        public EVT_NOP() : base(eventOpCodes.EVT_NOP) { }

        internal override void DecodeData()
        {
            Params.Clear();
        }
        internal override void EncodeData()
        {
            Data = new byte[Size];
            // Every byte after index 0 stays zero.
            Data[0] = (byte)OpCode;
        }
    }

}
