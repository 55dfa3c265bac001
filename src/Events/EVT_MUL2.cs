/*
 * Uses EVT_OPEW's operands, decoding and encoding unchanged, under its own opcode.
 */
namespace soldier.Events {
    public class EVT_MUL2 : EVT_OPEW {
        public EVT_MUL2() : base(eventOpCodes.EVT_MUL2) { }
    }
}
