/*
 * An event with its own opcode, inheriting all parameter handling from FF7EventAnim2.
 */
namespace soldier.Events
{
    /// <summary>
    /// Event EVT_CANMi1
    /// </summary>
    public class EVT_CANMi1 : FF7EventAnim2
    {
        public EVT_CANMi1()
            : base(eventOpCodes.EVT_CANMi1)
        { }
    }
}
