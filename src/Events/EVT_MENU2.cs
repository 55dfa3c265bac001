namespace soldier.Events
{
    /// <summary>
    /// Model: 12
    /// Description: Menu permission/prohibition replacement
    /// Comment: In relation to the current status of a player's menu permissions,
    ///          checks whether menu should be closed or opened and performs the
    ///          appropriate action
    /// Original name: MPARA
    /// </summary>
    public class EVT_MENU2 : FF7EventObject
    {
        public EVT_MENU2()
            : base(eventOpCodes.EVT_MENU2)
        { }

        // properties
        public bool Menus
        {
            get { return (this.Params["Switch"] == 0); }
            set { this.Params["Switch"] = (value ? 0 : 1); }
        }

        internal override void DecodeData()
        {
            this.Params.Clear();
            this.Params.Add("Switch", (long)this.Data[1]);
        }
        internal override void EncodeData()
        {
            this.Data = new byte[this.Size];

            this.Data[0] = (byte)this.OpCode;
            this.Data[1] = (byte)this.Params["Switch"];
        }
    }
}
