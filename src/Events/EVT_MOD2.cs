/*
 * Opcode EVT_MOD2; all behaviour comes from EVT_OPEW, and this class only supplies the opcode.
 */
namespace soldier.Events
{
    public class EVT_MOD2 : EVT_OPEW//30: A9  26 40 (EVT_MOD2)   var0040 /= 01  09    var0040 = 08
    {
        #region Constructors

        public EVT_MOD2()
            : base(eventOpCodes.EVT_MOD2)
        {
        }

        #endregion
    }
}
