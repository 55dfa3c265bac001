/*
 * Gives FF7EventAnim1's animation and speed byte layout its own opcode, adding nothing else.
 */
using System;

namespace soldier.Events
{
    public class EVT_ANIMi2 : FF7EventAnim1
    {
        #region Methods
        
        /// <summary>
        /// Object's constructor.
        /// </summary>
        public EVT_ANIMi2()
            : base(eventOpCodes.EVT_ANIMi2)
        {
            
        }

        #endregion
    }
}
