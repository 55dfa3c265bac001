/*
 * Models an instruction with one switch byte at Data[1] that Movability reads as a boolean, where
 * 0 means true.
 */
namespace soldier.Events
{
    public class EVT_UC : FF7EventObject
    {
        public EVT_UC() : base(eventOpCodes.EVT_UC) { }

        public bool Movability
        {
            get { return Params["Switch"] == 0; }
            // Inverted mapping: true stores 0 and false stores 1, as in EVT_IDLCK.
            set { Params["Switch"] = (value ? 0 : 1); }
        }

        // Méthodes internes
        internal override void DecodeData()
        {
            Params.Clear();

            Params.Add("Switch", (long)Data[1]);
        }

        internal override void EncodeData()
        {
            Data = new byte[Size];
            Data[0] = (byte)OpCode;

            Data[1] = (byte)Params["Switch"];
        }
    }
}
