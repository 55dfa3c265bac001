/*
 * Event opcode with one switch byte that turns field talking on or off, exposed as the Talking
 * property.
 */
namespace soldier.Events
{
    public class EVT_TLKON
        : FF7EventObject
    {
        public EVT_TLKON()
            : base(eventOpCodes.EVT_TLKON)
        {
        }

        /// <summary>
        /// TRUE if the character on the field start talking.
        /// </summary>
        public bool Talking
        {
            get
            {
                // Inverted switch: 0 means talking, and any other value reads as not talking.
                return Params["Switch"] == 0;
            }
            set
            {
                Params["Switch"] = value ? 0 : 1;
            }
        }

        internal override void DecodeData()
        {
            Params.Clear();
            Params.Add("Switch", Data[1]);
        }

        internal override void EncodeData()
        {
            Data = new byte[this.Size];

            Data[0] = (byte)OpCode;
            Data[1] = (byte)Params["Switch"];
        }
    }
}
