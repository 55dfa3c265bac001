/*
 * Converts the distance bytes of jump events into a target event and back; EVT_JMPFL is the
 * forward form with a two-byte distance. Decoding passes the distance to SearchTargetEvent and
 * encoding gets it from CalculateJump, so both need the event to be in a script.
 */
using System;

namespace soldier.Events
{
    public abstract class FF7EventJMP : FF7EventObjectFlow
    {
        #region Methods

        /// <summary>
        /// Object's constructor.
        /// </summary>
        /// <param name="pOpCode">OpCode</param>
        /// <param name="pSize">Size of the event</param>
        protected FF7EventJMP(eventOpCodes pOpCode, ushort pSize)
            : base(pOpCode)
        {
            EventType = eventFlowTypes.JMP;
        }

        internal void DecodeData(bool pLong, bool pBack)
        {
            Params.Clear();
            ushort jmp = Data[1];
            // In the long form, byte 2 is the high byte: 0x10 and 0x02 give 0x0210, which is 528.
            if (pLong)
                jmp += (ushort)(Data[2] * 256);
            // A forward distance is stored one less than the gap, matching the -1 in
            // CalculateJump, so 528 becomes 529.
            if (!pBack)
                jmp++;
            SearchTargetEvent(jmp, pBack);
        }

        internal void EncodeData(bool pLong, bool pBack)
        {
            Data = new byte[Size];
            Data[0] = (byte)OpCode;

            ushort jmp = CalculateJump(pLong);

            // A zero result leaves the distance bytes at zero. This also happens after
            // CalculateJump has replaced this event with its long form.
            if (jmp > 0)
            {
                Data[1] = (byte)(jmp & 0x00ff);
                if (pLong)
                    Data[2] = (byte)(jmp >> 8);
            }
        }

        #region Flow Methods

        internal override void DecodeFlow() 
        {
        }

        internal override void EncodeFlow() 
        {
            switch (EventType)
            {
                case eventFlowTypes.JMP:
                case eventFlowTypes.NONE:
                    break;
                // An ELSE jump is encoded as a plain JMP.
                case eventFlowTypes.ELSE:
                    EventType = eventFlowTypes.JMP;
                    break;
            }
        }

        #endregion

        #endregion
    }

    public class EVT_JMPFL : FF7EventJMP
    {
        #region Methods

        /// <summary>
        /// Object's constructor.
        /// </summary>
        public EVT_JMPFL()
            : base(eventOpCodes.EVT_JMPFL, 3)
        {
        }

        internal override void DecodeData()
        {
            DecodeData(true, false);
        }

        internal override void EncodeData()
        {
            EncodeData(true, false);
        }

        #endregion
    }
}
