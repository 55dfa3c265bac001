/*
 * Models an instruction without operands; it round-trips as just its opcode byte within a
 * Size-length array.
 */
namespace soldier.Events
{
    public class EVT_GAMEOVER : FF7EventObject
    {
        public EVT_GAMEOVER() : base(eventOpCodes.EVT_GAMEOVER) { }
        
        // Méthodes internes
        internal override void DecodeData()
        {
            // Clears any earlier entries so that no stale operands remain.
            Params.Clear();
        }

        internal override void EncodeData()
        {
            Data = new byte[Size];
            Data[0] = (byte)OpCode;
        }
    }
}
