/*
 * Declares three events that reuse the operand layouts of EVT_OPEB, EVT_OPEW and EVT_OPE2B, each
 * under its own opcode.
 */
namespace soldier.Events
{
    public class EVT_MINUSi : EVT_OPEB
    {
        public EVT_MINUSi() : base(eventOpCodes.EVT_MINUSi)
        {
        }
    }
    public class EVT_MINUS2i : EVT_OPEW
    {
        public EVT_MINUS2i() : base(eventOpCodes.EVT_MINUS2i)
        {
        }
    }
    public class EVT_DECi : EVT_OPE2B
    {
        public EVT_DECi()
            : base(eventOpCodes.EVT_DECi)
        { }
    }
}
