/*
 * Adds nothing but the EVT_CANIM2 opcode, which it passes to FF7EventAnim2's constructor.
 */
namespace soldier.Events
{
    public class EVT_CANIM2 : FF7EventAnim2
    {
        public EVT_CANIM2()
            : base(eventOpCodes.EVT_CANIM2)
        {
        }
    }
}
