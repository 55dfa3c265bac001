namespace soldier.Events
{
    public class EVT_SPECIAL_FLMAT : FF7EventObject
    {
        public EVT_SPECIAL_FLMAT()
            : base(eventOpCodes.EVT_SPECIAL_FLMAT)
        { }

        /// <summary>
        /// Decodes the object properties
        /// </summary>
        internal override void DecodeData()
        {
            Params.Clear();
        }

        /// <summary>
        /// Encodes the raw data.
        /// </summary>
        internal override void EncodeData()
        {
            Data = new byte[Size];
            Data[0] = (byte)((ushort)OpCode >> 8);
            Data[1] = (byte)((ushort)OpCode & 0xFF);
        }
    }
}
