namespace soldier.Events
{
    /// <summary>
    /// Model: 10
    /// Description: ON/OFF slip
    /// </summary>
    public class EVT_SLIP : FF7EventObject
    {
        public EVT_SLIP()
            : base(eventOpCodes.EVT_SLIP)
        { }

        // properties
        /// <summary>
        /// Slip on level/Slip off level
        /// <para>true = slip on, false = slip off</para>
        /// </summary>
        public bool Slip
        {
            get { return (Params["Switch"] == 0); }
            set { Params["Switch"] = (int)(value ? 0 : 1); }
        }

        internal override void DecodeData()
        {
            this.Params.Clear();
            this.Params.Add("Switch", this.Data[1]);
        }
        internal override void EncodeData()
        {
            this.Data = new byte[Size];

            this.Data[0] = (byte)this.OpCode;
            this.Data[1] = (byte)this.Params["Switch"];
        }
    }
}
