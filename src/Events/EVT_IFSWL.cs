/*
 * Conditional opcode built on FF7EventIF with 9 passed to the base, whose compared values are
 * word-sized. DecodeData and EncodeData pass Z_WORD and two true flags to the base helpers.
 * ToStringRuntime and the static DataToStringPrototype format the two values the same way, the
 * first with false and the second with true.
 */
namespace soldier.Events
{
    public class EVT_IFSWL
        : FF7EventIF
    {
        public EVT_IFSWL()
            : base(eventOpCodes.EVT_IFSWL, 9)
        {
        }

        internal override void DecodeData()
        {
            DecodeData(zlen.Z_WORD, true, true);
        }

        internal override void EncodeData()
        {
            EncodeData(zlen.Z_WORD, true, true);
        }

        public override string ToStringRuntime()
        {
            return DataToString(
                DecodeParamValue(
                    FirstValue,
                    zlen.Z_WORD,
                    false),
                DecodeParamValue(
                    SecondValue,
                    zlen.Z_WORD,
                    true)
                );
        }
        /// <summary>
        /// Same formatting as ToStringRuntime, as a static delegate that takes the event as its
        /// argument.
        /// </summary>
        public static DataToStringFunc DataToStringPrototype = new DataToStringFunc((EVT_IFSWL pEvent) =>
        {
            return pEvent.DataToString(
                DecodeParamValue(
                    pEvent.FirstValue,
                    zlen.Z_WORD,
                    false),
                DecodeParamValue(
                    pEvent.SecondValue,
                    zlen.Z_WORD,
                    true)
                );
        });

        public delegate string DataToStringFunc(EVT_IFSWL pEvent);
    }
}
