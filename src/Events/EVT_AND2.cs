/*
 * Binds the EVT_AND2 opcode to the operand layout and behaviour inherited from EVT_OPEW.
 */
namespace soldier.Events
{
    public class EVT_AND2 : EVT_OPEW
    {
        public EVT_AND2() : base(eventOpCodes.EVT_AND2) { }
    }
}
