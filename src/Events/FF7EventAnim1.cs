/*
 * Serves events whose two parameter bytes are an animation and a speed. They are read from Data[1]
 * and Data[2] into Params and written back in that order after the opcode.
 */
using System;

namespace soldier.Events
{
    public class FF7EventAnim1 : FF7EventObject
    {
        #region Attributes

        public byte Animation
        {
            get { return (byte)Params["Animation"]; }
            set { Params["Animation"] = value; }
        }

        public byte Speed
        {
            get { return (byte)Params["Speed"]; }
            set { Params["Speed"] = value; }
        }

        #endregion

        #region Methods
        
        /// <summary>
        /// Object's constructor.
        /// </summary>
        public FF7EventAnim1(eventOpCodes pOpCode) : base(pOpCode)
        {
            
        }

        protected string dataToString(string pPattern)
        {
            // The pattern receives Animation as {0} and Speed as {1}, so "{0}/{1}" with 3 and 1
            // gives "3/1".
            return String.Format(pPattern, Animation, Speed);            
        }

        internal override void DecodeData()
        {
            Params.Clear();
            Params.Add("Animation", Data[1]);
            Params.Add("Speed", Data[2]);
        }

        internal override void EncodeData()
        {
            Data = new byte[Size];
            Data[0] = (byte)OpCode;
            // The byte casts keep only the low eight bits of any stored value above 255.
            Data[1] = (byte)Params["Animation"];
            Data[2] = (byte)Params["Speed"];
        }

        #endregion
    }
}
