/*
 * Event opcode EVT_DFANM; its decoding and encoding come from FF7EventAnim1, and this class only
 * supplies the opcode.
 */
namespace soldier.Events
{
    /// <summary>
    /// EVT_DFANM
    /// </summary>
    public class EVT_DFANM : FF7EventAnim1 //0x%%: 26 %% %% (EVT_DFANM)  
    {
        #region Constructors

        public EVT_DFANM()
            : base(eventOpCodes.EVT_DFANM)
        {
        }

        #endregion
    }
}
