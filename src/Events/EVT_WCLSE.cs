/*
 * Converts a command that names one window by an id byte at index 1.
 */
namespace soldier.Events
{
    public class EVT_WCLSE : FF7EventObject
    {
        public EVT_WCLSE() : base(eventOpCodes.EVT_WCLSE) { }

        public byte IdWindow
        {
            get
            {
                return (byte)Params["IdWindow"];
            }
            set
            {
                Params["IdWindow"] = value;
            }
        }

        internal override void DecodeData()
        {
            Params.Clear();

            Params.Add("IdWindow", Data[1]);
        }

        internal override void EncodeData()
        {
            // EncodeData writes straight into a Size-long array, so Size must be at least 2 to
            // hold the opcode and the id.
            Data = new byte[Size];

            Data[0] = (byte)OpCode;
            Data[1] = (byte)Params["IdWindow"];
        }
    }

}
