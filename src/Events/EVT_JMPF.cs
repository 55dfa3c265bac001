/*
 * Jump event that hands both decoding and encoding to the inherited FF7EventJMP routines, with
 * both flag arguments false.
 */
using soldier;

namespace soldier.Events
{
    public class EVT_JMPF : FF7EventJMP
    {
        public EVT_JMPF() : base(eventOpCodes.EVT_JMPF, 2)
        {
        }
        internal override void DecodeData()
        {
            DecodeData(false, false);
        }
        internal override void EncodeData()
        {
            EncodeData(false, false);
        }
    }
}
