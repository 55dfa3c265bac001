/*
 * Covers an opcode with no operand bytes: DecodeData leaves Params empty, and EncodeData sets only
 * byte zero to the opcode.
 */
namespace soldier.Events {
    public class EVT_SCRCC : FF7EventObject {
        public EVT_SCRCC() : base(eventOpCodes.EVT_SCRCC) { }
        internal override void DecodeData() {
            Params.Clear();

        }
        internal override void EncodeData() {
            this.Data = new byte[this.Size];
            this.Data[0] = (byte)this.OpCode;
        }
    }
}
