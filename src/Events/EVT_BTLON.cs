/*
 * Decodes and encodes the two-byte battle on/off event: the byte after the opcode is read into the
 * Switch parameter and written back from it.
 */
namespace soldier.Events
{
    /// <summary>
    /// Event EVT_BTLON (Battle on/off): opcode and one byte
    /// </summary>
    public class EVT_BTLON : FF7EventObject
    {
        public EVT_BTLON()
            : base(eventOpCodes.EVT_BTLON)
        { }

        internal override void DecodeData()
        {
            Params.Clear();
            Params.Add("Switch", (long)Data[1]);
        }

        internal override void EncodeData()
        {
            Data = new byte[Size];
            Data[0] = (byte)OpCode;
            Data[1] = (byte)Params["Switch"];
        }
    }
}
