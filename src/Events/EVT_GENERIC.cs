/*
 * Carries any opcode with a size given by the caller; decoding clears Params, and encoding leaves
 * Data as it is.
 */
namespace soldier.Events
{
    public class EVT_GENERIC : FF7EventObject
    {
        #region Methods

        public EVT_GENERIC(eventOpCodes pOpCode, ushort pSize)
            : base(pOpCode, pSize)
        {
        }

        internal override void DecodeData()
        {
            Params.Clear();
        }

        internal override void EncodeData()
        {
        }

        #endregion
    }
}
