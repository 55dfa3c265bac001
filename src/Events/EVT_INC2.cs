/*
 * Adds nothing but the EVT_INC2 opcode, which it passes to EVT_OPE2B's constructor.
 */
namespace soldier.Events
{
    public class EVT_INC2 : EVT_OPE2B
    {
        public EVT_INC2()
            : base(eventOpCodes.EVT_INC2)
        {
        }
    }
}
