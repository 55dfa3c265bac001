/*
 * Handles an opcode that takes no operands: decoding just clears Params, and encoding stores only
 * the opcode in byte zero.
 */
namespace soldier.Events {
    public class EVT_KAWIW : FF7EventObject {
        public EVT_KAWIW() : base(eventOpCodes.EVT_KAWIW) { }
        internal override void DecodeData() {
            Params.Clear();

        }
        internal override void EncodeData() {
            this.Data = new byte[this.Size];
            this.Data[0] = (byte)this.OpCode;
        }
    }
}
