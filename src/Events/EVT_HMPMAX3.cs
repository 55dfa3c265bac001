/*
 * Parameterless HP/MP restore (opcodes 0x3C, 0x3D and 0x3F share this class): the opcode read
 * is kept so that encoding writes it back.
 */
namespace soldier.Events
{
    public class EVT_HMPMAX3 : FF7EventObject
    {
        public EVT_HMPMAX3() : base(eventOpCodes.EVT_HMPMAX3) { }

        internal override void DecodeData()
        {
            OpCode = (eventOpCodes)Data[0];
            Params.Clear();
        }
        internal override void EncodeData()
        {
            Data = new byte[Size];
            Data[0] = (byte)OpCode;
        }
    }

}
