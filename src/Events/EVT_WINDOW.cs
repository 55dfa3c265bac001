/*
 * Converts a window-setup event. Byte 1 is the window id, then X, Y, width and height each take
 * two little-endian bytes, at 2–3, 4–5, 6–7 and 8–9.
 */
namespace soldier.Events
{
    /// <summary>
    /// Event EVT_WINDOW
    /// </summary>
    public class EVT_WINDOW : FF7EventObject
    {
        public EVT_WINDOW()
            : base(eventOpCodes.EVT_WINDOW)
        { }

        public byte IdWindow
        {
            get { return (byte)Params["IdWindow"]; }
            set { Params["IdWindow"] = value; }
        }

        public ushort X
        {
            get { return (ushort)Params["X"]; }
            set { Params["X"] = value; }
        }

        public ushort Y
        {
            get { return (ushort)Params["Y"]; }
            set { Params["Y"] = value; }
        }

        public ushort Width
        {
            get { return (ushort)Params["Width"]; }
            set { Params["Width"] = value; }
        }

        public ushort Height
        {
            get { return (ushort)Params["Height"]; }
            set { Params["Height"] = value; }
        }

        internal override void DecodeData()
        {
            Params.Clear();
            Params.Add("IdWindow", (long)Data[1]);
            // Low byte first: bytes 0x10 and 0x01 give 0x10 plus 0x01 times 256, which is 272.
            Params.Add("X", (long)(Data[2] + (Data[3] * 0x100)));
            Params.Add("Y", (long)(Data[4] + (Data[5] * 0x100)));
            Params.Add("Width", (long)(Data[6] + (Data[7] * 0x100)));
            Params.Add("Height", (long)(Data[8] + (Data[9] * 0x100)));
        }

        internal override void EncodeData()
        {
            // Reads Params directly rather than through the properties; Size must be at least 10
            // for the writes to indices 0–9.
            Data = new byte[Size];
            Data[0] = (byte)OpCode;
            Data[1] = (byte)Params["IdWindow"];
            Data[2] = (byte)(Params["X"] & 0xFF);
            // Shifting right by 8 takes the high byte, so 272 yields 0x10 then 0x01; bits above 15
            // are dropped by the byte cast.
            Data[3] = (byte)(Params["X"] >> 8);
            Data[4] = (byte)(Params["Y"] & 0xFF);
            Data[5] = (byte)(Params["Y"] >> 8);
            Data[6] = (byte)(Params["Width"] & 0xFF);
            Data[7] = (byte)(Params["Width"] >> 8);
            Data[8] = (byte)(Params["Height"] & 0xFF);
            Data[9] = (byte)(Params["Height"] >> 8);
        }
    }
}
