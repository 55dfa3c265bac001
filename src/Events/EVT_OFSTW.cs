/*
 * Handles a command with no operands: DecodeData empties Params, and EncodeData writes only the
 * opcode into byte 0 of a fresh Size-byte array.
 */
namespace soldier.Events
{
    /// <summary>
    /// Model: 86
    /// Description: Alternative guest displacement processing
    /// </summary>
    public class EVT_OFSTW : FF7EventObject
    {
        public EVT_OFSTW()
            : base(eventOpCodes.EVT_OFSTW)
        { }

        internal override void DecodeData()
        {
            Params.Clear();
        }
        internal override void EncodeData()
        {
            Data = new byte[Size];

            this.Data[0] = (byte)(int)this.OpCode;
        }
    }
}
