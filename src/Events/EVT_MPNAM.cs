/*
 * Reads and writes a single message id held in byte 1, after the opcode.
 */
namespace soldier.Events
{
    /// <summary>
    /// Event EVT_MPNAM
    /// </summary>
    public class EVT_MPNAM : FF7EventObject
    {
        public EVT_MPNAM()
            : base(eventOpCodes.EVT_MPNAM)
        { }

        public byte IdMessage
        {
            get { return (byte)Params["IdMessage"]; }
            set { Params["IdMessage"] = value; }
        }

        internal override void DecodeData()
        {
            Params.Clear();
            Params.Add("IdMessage", (long)Data[1]);
        }

        internal override void EncodeData()
        {
            // The buffer length comes from Size, which must be at least 2 for the two writes
            // below.
            Data = new byte[Size];
            Data[0] = (byte)OpCode;
            Data[1] = IdMessage;
        }
    }
}
