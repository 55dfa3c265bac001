/*
 * Binds EVT_JMPB to the shared FF7EventJMP logic. It passes 2 to the base constructor and the
 * flags false, true to both codec overloads.
 */
namespace soldier.Events
{
    public class EVT_JMPB : FF7EventJMP
    {
        public EVT_JMPB() : base(eventOpCodes.EVT_JMPB, 2) { }

        // Méthodes internes
        internal override void DecodeData()
        {
            DecodeData(false, true);
        }

        internal override void EncodeData()
        {
            EncodeData(false, true);
        }
    }
}
