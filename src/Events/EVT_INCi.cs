/*
 * Binds EVT_INCi to the EVT_OPE2B layout and adds a formatter that renders the instruction as its
 * destination followed by "++".
 */
namespace soldier.Events
{
    public class EVT_INCi : EVT_OPE2B
    {
        public EVT_INCi()
            : base(eventOpCodes.EVT_INCi)
        { }

        /// <summary>
        /// A public static delegate field, so callers can replace how every EVT_INCi is rendered.
        /// </summary>
        public static DataToStringFunc DataToStringPrototype =
            (pEvent) => {
                return $"{FF7EventObject.DecodeVariable(pEvent.Destination)}++";
            };
        public delegate string DataToStringFunc(EVT_INCi pEvent);
    }
}
