/*
 * Window events that map byte layouts to Params entries. EVT_WSIZW holds a window id and four
 * 16-bit values (X, Y, Width, Height) stored low byte first, EVT_WROW holds a window id and a row
 * count, and EVT_WREST holds only a window id. Each DecodeData clears and refills Params from
 * Data. Each EncodeData allocates Size bytes and writes the opcode and then the fields at the same
 * offsets.
 */
using soldier;
using System;

namespace soldier.Events
{
    public class EVT_WSIZW : FF7EventObject
    {
        public EVT_WSIZW() : base(eventOpCodes.EVT_WSIZW)
        {
        }
        public Byte IdWindow
        {
            get
            {
                return (Byte)Params["IdWindow"];
            }
            set
            {
                Params["IdWindow"] = (long)value;
            }
        }
        /// <summary>
        /// Values are kept as long in Params and narrowed on read, so only the low 16 bits come
        /// back.
        /// </summary>
        public UInt16 X
        {
            get
            {
                return (UInt16)Params["X"];
            }
            set
            {
                Params["X"] = (long)value;
            }
        }
        public UInt16 Y
        {
            get
            {
                return (UInt16)Params["Y"];
            }
            set
            {
                Params["Y"] = (long)value;
            }
        }
        public UInt16 Width
        {
            get
            {
                return (UInt16)Params["Width"];
            }
            set
            {
                Params["Width"] = (long)value;
            }
        }
        public UInt16 Height
        {
            get
            {
                return (UInt16)Params["Height"];
            }
            set
            {
                Params["Height"] = (long)value;
            }
        }
        /// <summary>
        /// Layout: opcode, window id, then X, Y, Width and Height as two bytes each at offsets 2,
        /// 4, 6 and 8.
        /// </summary>
        internal override void DecodeData()
        {
            Params.Clear();
            Params.Add("IdWindow", (long)Data[1]);
            // Bytes 0x20 and 0x01 give 32 + 1 * 256 = 288.
            Params.Add("X", (long)(Data[2] + Data[3] * 256));
            Params.Add("Y", (long)(Data[4] + Data[5] * 256));
            Params.Add("Width", (long)(Data[6] + Data[7] * 256));
            Params.Add("Height", (long)(Data[8] + Data[9] * 256));
        }
        /// <summary>
        /// Writes fixed offsets up to 9, so Size must be at least 10 for this event.
        /// </summary>
        internal override void EncodeData()
        {
            Data = new byte[Size];
            Data[0] = (byte)OpCode;
            Data[1] = (Byte)Params["IdWindow"];
            // Splits each value low byte first, matching DecodeData; values set through the UInt16
            // properties always fit the two bytes.
            Data[2] = (byte)(Params["X"] & 0xFF);
            Data[3] = (byte)(Params["X"] >> 8);
            Data[4] = (byte)(Params["Y"] & 0xFF);
            Data[5] = (byte)(Params["Y"] >> 8);
            Data[6] = (byte)(Params["Width"] & 0xFF);
            Data[7] = (byte)(Params["Width"] >> 8);
            Data[8] = (byte)(Params["Height"] & 0xFF);
            Data[9] = (byte)(Params["Height"] >> 8);
        }
    }
    public class EVT_WROW : FF7EventObject
    {
        public EVT_WROW() : base(eventOpCodes.EVT_WROW)
        {
        }
        public Byte IdWindow
        {
            get
            {
                return (Byte)Params["IdWindow"];
            }
            set
            {
                Params["IdWindow"] = (long)value;
            }
        }
        /// <summary>
        /// The property is NbRow but the Params key is "Row", which the codec methods use as well.
        /// </summary>
        public Byte NbRow
        {
            get
            {
                return (Byte)Params["Row"];
            }
            set
            {
                Params["Row"] = (long)value;
            }
        }
        /// <summary>
        /// Layout: opcode, window id at offset 1, row count at offset 2.
        /// </summary>
        internal override void DecodeData()
        {
            Params.Clear();
            Params.Add("IdWindow", (long)Data[1]);
            Params.Add("Row", (long)Data[2]);
        }
        internal override void EncodeData()
        {
            Data = new byte[Size];
            Data[0] = (byte)OpCode;
            Data[1] = (Byte)Params["IdWindow"];
            Data[2] = (Byte)Params["Row"];
        }
    }
    public class EVT_WREST : FF7EventObject
    {
        public EVT_WREST() : base(eventOpCodes.EVT_WREST)
        {
        }
        public Byte IdWindow
        {
            get
            {
                return (Byte)Params["IdWindow"];
            }
            set
            {
                Params["IdWindow"] = (long)value;
            }
        }
        /// <summary>
        /// Layout: opcode followed by the window id at offset 1.
        /// </summary>
        internal override void DecodeData()
        {
            Params.Clear();
            Params.Add("IdWindow", (long)Data[1]);
        }
        internal override void EncodeData()
        {
            Data = new byte[Size];
            Data[0] = (byte)OpCode;
            Data[1] = (Byte)Params["IdWindow"];
        }
    }
}
