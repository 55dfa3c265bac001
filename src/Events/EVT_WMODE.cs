/*
 * Holds a window id, a WindowMode and a permanency byte in bytes 1 to 3.
 */
namespace soldier.Events
{
    /// <summary>
    /// Event EVT_WMODE
    /// </summary>
    public class EVT_WMODE : FF7EventObject
    {
        public EVT_WMODE()
            : base(eventOpCodes.EVT_WMODE)
        { }

        public byte IdWindow
        {
            get { return (byte)Params["IdWindow"]; }
            set { Params["IdWindow"] = value; }
        }

        public WindowMode Mode
        {
            get { return (WindowMode)Params["Mode"]; }
            set { Params["Mode"] = (uint)value; }
        }

        public bool CanBeClosed
        {
            // Permanency 0 means the window can be closed. Decoding keeps the raw byte, so any
            // nonzero value reads as false and is written back unchanged unless this setter
            // replaces it with 0 or 1.
            get { return (Params["Permanency"] == 0); }
            set { Params["Permanency"] = value ? 0 : 1; }
        }

        internal override void DecodeData()
        {
            Params.Clear();
            Params.Add("IdWindow", (long)Data[1]);
            Params.Add("Mode", (long)Data[2]);
            Params.Add("Permanency", (long)Data[3]);
        }

        internal override void EncodeData()
        {
            // Four fixed indices are written, so Size must be at least 4.
            Data = new byte[Size];
            Data[0] = (byte)OpCode;
            Data[1] = (byte)Params["IdWindow"];
            Data[2] = (byte)Params["Mode"];
            Data[3] = (byte)Params["Permanency"];
        }
    }
}
