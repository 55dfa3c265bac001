/*
 * Opcode EVT_PLUS2i, built entirely on EVT_OPEW, and only supplying its opcode.
 */
namespace soldier.Events
{
    public class EVT_PLUS2i : EVT_OPEW //14: A3  26 40 (EVT_PLUS2i)       var0040 += 01  11    
    {
        #region Constructors

        public EVT_PLUS2i() : base(eventOpCodes.EVT_PLUS2i)
        {
        }

        #endregion
    }
}
