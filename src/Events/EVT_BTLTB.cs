/*
 * Decodes and encodes the two-byte battle table event: the byte after the opcode is read into the
 * Table parameter and written back from it.
 */
namespace soldier.Events
{
    /// <summary>
    /// Event EVT_BTLTB (Battle table): opcode and one byte
    /// </summary>
    public class EVT_BTLTB : FF7EventObject
    {
        public EVT_BTLTB()
            : base(eventOpCodes.EVT_BTLTB)
        { }

        internal override void DecodeData()
        {
            Params.Clear();
            Params.Add("Table", (long)Data[1]);
        }

        internal override void EncodeData()
        {
            Data = new byte[Size];
            Data[0] = (byte)OpCode;
            Data[1] = (byte)Params["Table"];
        }
    }
}
