/*
 * Base for animation-loop opcodes that carry four operand bytes after the opcode: animation, first
 * frame, last frame and speed, in that order. DecodeData stores them in Params, the properties
 * read and write those entries, and EncodeData writes them back to bytes 1 to 4. Subclasses such
 * as EVT_CANMi2 supply only the opcode.
 */
using System;

namespace soldier.Events
{
    public class FF7EventAnim2
        : FF7EventObject
    {
        public FF7EventAnim2(eventOpCodes pOpCode)
            : base(pOpCode)
        {
        }

        /// <summary>
        /// Animation used for the loop.
        /// </summary>
        public byte Animation
        {
            get { return (byte)Params["Animation"]; }
            set { Params["Animation"] = value; }
        }

        /// <summary>
        /// First frame of the animation loop.
        /// </summary>
        public byte FirstFrame
        {
            get { return (byte)Params["First"]; }
            set { Params["First"] = value; }
        }

        /// <summary>
        /// Last frame of the animation loop.
        /// </summary>
        public byte LastFrame
        {
            get { return (byte)Params["Last"]; }
            set { Params["Last"] = value; }
        }

        public byte Speed
        {
            get { return (byte)Params["Speed"]; }
            set { Params["Speed"] = value; }
        }

        /// <summary>
        /// Placeholders {0} to {3} receive first frame, last frame, animation and speed, an order
        /// that differs from the byte order.
        /// </summary>
        protected string dataToString(string pPattern)
        {
            return String.Format(pPattern, FirstFrame, LastFrame, Animation, Speed);
        }

        internal override void DecodeData()
        {
            Params.Clear();
            Params.Add("Animation", Data[1]);
            Params.Add("First", Data[2]);
            Params.Add("Last", Data[3]);
            Params.Add("Speed", Data[4]);
        }

        internal override void EncodeData()
        {
            Data = new byte[this.Size];

            Data[0] = (byte)OpCode;
            Data[1] = (byte)Params["Animation"];
            Data[2] = (byte)Params["First"];
            Data[3] = (byte)Params["Last"];
            Data[4] = (byte)Params["Speed"];
        }
    }
}
