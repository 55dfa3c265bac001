/*
 * Handles an opcode with no operands: decoding only empties Params, and encoding writes the opcode
 * into byte zero of the buffer.
 */
namespace soldier.Events {
    public class EVT_ANIMW : FF7EventObject {
        public EVT_ANIMW() : base(eventOpCodes.EVT_ANIMW) { }
        internal override void DecodeData() {
            Params.Clear();

        }
        internal override void EncodeData() {
            this.Data = new byte[this.Size];
            this.Data[0] = (byte)this.OpCode;
        }
    }
}
