/*
 * Variant of EVT_PREQ with its own opcode, flagged as GOSUB flow.
 */
namespace soldier.Events
{
    /// <summary>
    /// EVT_PREQ0x17
    /// </summary>
    public class EVT_PRQEW : EVT_PREQ
    {
        public EVT_PRQEW() : base(eventOpCodes.EVT_PRQEW) { EventType = eventFlowTypes.GOSUB; }
    }
}
