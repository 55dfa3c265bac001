/*
 * Models an instruction with one switch byte at Data[1] that the Switch property reads as a
 * boolean.
 */
namespace soldier.Events
{
    public class EVT_MULCK : FF7EventObject
    {
        public EVT_MULCK() : base(eventOpCodes.EVT_MULCK) { }

        public bool Switch
        {
            // True only for 1, unlike EVT_IDLCK and EVT_UC, where 0 means true; any value other
            // than 0 or 1 reads as false.
            get { return Params["Switch"] == 1; }
            set { Params["Switch"] = (value ? 1 : 0); }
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
