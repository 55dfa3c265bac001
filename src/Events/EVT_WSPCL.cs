/*
 * Event carrying a window id, a display type and an X, Y position in bytes 1 to 4 after the
 * opcode; the properties read and write Params under the keys IdWindow, Display, X and Y.
 */
namespace soldier.Events
{
    public class EVT_WSPCL : FF7EventObject
    {
        public EVT_WSPCL()
            : base(eventOpCodes.EVT_WSPCL)
        { }

        public byte IdWindow
        {
            get { return (byte)this.Params["IdWindow"]; }
            set { this.Params["IdWindow"] = value; }
        }

        /// <summary>
        /// Display is held in Params as a number and converted to and from WindowType here.
        /// </summary>
        public WindowType WType
        {
            get { return (WindowType)(uint)this.Params["Display"]; }
            set { this.Params["Display"] = (uint)value; }
        }


        public byte X
        {
            get { return (byte)this.Params["X"]; }
            set { this.Params["X"] = value; }
        }


        public byte Y
        {
            get { return (byte)this.Params["Y"]; }
            set { this.Params["Y"] = value; }
        }

        internal override void DecodeData()
        {
            Params.Clear();

            Params.Add("IdWindow", Data[1]);
            Params.Add("Display", Data[2]);
            Params.Add("X", Data[3]);
            Params.Add("Y", Data[4]);
        }

        /// <summary>
        /// Rewrites all five bytes from OpCode and Params, with the buffer length taken from Size.
        /// </summary>
        internal override void EncodeData()
        {
            Data = new byte[Size];

            Data[0] = (byte)OpCode;
            Data[1] = (byte)this.Params["IdWindow"];
            Data[2] = (byte)this.Params["Display"];
            Data[3] = (byte)this.Params["X"];
            Data[4] = (byte)this.Params["Y"];
        }
    }
}
