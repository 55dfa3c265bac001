/*
 * End of a script: decoding only empties Params, and encoding writes just the opcode.
 */
namespace soldier.Events
{
    public class EVT_RET : FF7EventObject
    {
        public EVT_RET() : base(eventOpCodes.EVT_RET) { }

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
