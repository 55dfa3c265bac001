/*
 * Two operation events that add nothing to EVT_OPEB beyond passing their own opcode.
 */
using soldier;

namespace soldier.Events
{
    public class EVT_PLUSi : EVT_OPEB
    {
        public EVT_PLUSi() : base(eventOpCodes.EVT_PLUSi)
        {
        }
    }
    public class EVT_BITOFF : EVT_OPEB
    {
        public EVT_BITOFF() : base(eventOpCodes.EVT_BITOFF)
        {
        }
    }
}
