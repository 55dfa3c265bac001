/*
 * Binds the EVT_BITXOR opcode to the operand layout and behaviour inherited from EVT_OPEB.
 */
namespace soldier.Events
{
    public class EVT_BITXOR : EVT_OPEB
    {
        public EVT_BITXOR() : base(eventOpCodes.EVT_BITXOR) { }
    }
}
