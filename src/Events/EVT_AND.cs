/*
 * Adds nothing but the EVT_AND opcode, which it passes to EVT_OPEB's constructor.
 */
namespace soldier.Events
{
    public class EVT_AND : EVT_OPEB
    {
        public EVT_AND()
            : base(eventOpCodes.EVT_AND)

        {
        }
    }
}
