/*
 * Handles an event with no parameters: decoding only clears Params, and encoding writes just the
 * opcode into a zero-filled buffer of Size bytes.
 */
using System;

namespace soldier.Events
{
    public class EVT_FADEW : FF7EventObject
    {
        #region Methods
        
        /// <summary>
        /// Object's constructor.
        /// </summary>
        public EVT_FADEW() :  base(eventOpCodes.EVT_FADEW)
        {
            
        }

        internal override void DecodeData()
        {
            Params.Clear();
        }

        internal override void EncodeData()
        {
            Data = new byte[Size];
            Data[0] = (byte)OpCode;
        }

        #endregion
    }
}
