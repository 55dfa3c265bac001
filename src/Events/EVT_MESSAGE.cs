/*
 * Message event laid out as the opcode, then a window id at byte 1 and a message id at byte 2,
 * which Params holds under IdWindow and IdMessage.
 */
namespace soldier.Events
{
    public class EVT_MESSAGE : FF7EventObject
    {
        public EVT_MESSAGE()
            : base(eventOpCodes.EVT_MESSAGE)
        {
        }

        public byte IdWindow
        {
            get { return (byte)this.Params["IdWindow"]; }
            set { this.Params["IdWindow"] = value; }
        }

        public byte IdMessage
        {
            get { return (byte)this.Params["IdMessage"]; }
            set { this.Params["IdMessage"] = value; }
        }

        internal override void DecodeData()
        {
            Params.Clear();

            Params.Add("IdWindow", Data[1]);
            Params.Add("IdMessage", Data[2]);
        }

        internal override void EncodeData()
        {
            // The buffer length comes from Size; bytes 1 and 2 are copied back from Params.
            Data = new byte[Size];

            Data[0] = (byte)OpCode;
            Data[0] = (byte)OpCode;
            Data[1] = (byte)this.Params["IdWindow"];
            Data[2] = (byte)this.Params["IdMessage"];
        }
    }
}
