/*
 * Event opcode that uses the FF7EventAnim2 operand layout and behaviour unchanged.
 */
namespace soldier.Events
{
    public class EVT_CANMi2
        : FF7EventAnim2
    {
        public EVT_CANMi2()
            : base(eventOpCodes.EVT_CANMi2)
        {
        }
    }
}
