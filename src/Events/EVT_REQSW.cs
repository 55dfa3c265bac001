/*
 * Variant of EVT_REQ with its own opcode, flagged as GOSUB flow.
 */
namespace soldier.Events
{
    /// <summary>
    /// EVT_REQ0x16
    /// </summary>
    public class EVT_REQSW : EVT_REQ
    {
        public EVT_REQSW() : base(eventOpCodes.EVT_REQSW) { EventType = eventFlowTypes.GOSUB; }
    }
}
