/*
 * Reuses EVT_PREQ's byte layout and GOSUB flow type under the EVT_PRQSW opcode.
 */
namespace soldier.Events
{
    public class EVT_PRQSW : EVT_PREQ
    {
        public EVT_PRQSW() :
            base(eventOpCodes.EVT_PRQSW)
        { EventType = eventFlowTypes.GOSUB; }
    }
}
