/*
 * Maps a single switch byte to a flag: 0 means BlinkEyes is true, and any other value means false.
 */
using System;

namespace soldier.Events
{
    public class EVT_BLINK : FF7EventObject
    {
        #region Attributes

        public bool BlinkEyes
        {
            get { return Params["Switch"] == 0; }
            // Writes only 0 or 1, so a decoded 2 reads as false and becomes 1 only if it is set
            // through this property.
            set { Params["Switch"] = value ? 0 : 1; }
        }

        #endregion

        #region Methods
        
        /// <summary>
        /// Object's constructor.
        /// </summary>
        public EVT_BLINK()
            : base(eventOpCodes.EVT_BLINK)
        {            
        }

        internal override void DecodeData()
        {
            Params.Clear();
            Params.Add("Switch", Data[1]);
        }

        internal override void EncodeData()
        {
            Data = new byte[Size];
            Data[0] = (byte)OpCode;
            Data[1] = (byte)Params["Switch"];
        }

        #endregion
    }
}
