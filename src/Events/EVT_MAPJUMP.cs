namespace soldier.Events
{
    /// <summary>
    /// Model: 34 (#)
    /// Description: ope '23 = H' charMAPJUMP field[X]Y[Z]Line
    /// Original name: Map Jump
    /// </summary>
    public class EVT_MAPJUMP : FF7EventObject
    {
        public EVT_MAPJUMP()
            : base(eventOpCodes.EVT_MAPJUMP)
        { }

        // properties
        /// <summary>
        /// Field for player jump
        /// </summary>
        public Field FieldId
        {
            get { return (Field)this.Params["FieldId"]; }
            set { this.Params["FieldId"] = (uint)value; }
        }
        /// <summary>
        /// Target location of jump: X coordinate
        /// </summary>
        public short PlayerX
        {
            get { return (short)this.Params["X"]; }
            set { this.Params["X"] = value; }
        }
        /// <summary>
        /// Target location of jump: Y coordinate
        /// </summary>
        public short PlayerY
        {
            get { return (short)this.Params["Y"]; }
            set { this.Params["Y"] = value; }
        }
        /// <summary>
        /// Target location of jump: Z coordinate
        /// </summary>
        public short PlayerZ
        {
            get { return (short)this.Params["Z"]; }
            set { this.Params["Z"] = value; }
        }
        /// <summary>
        /// Target location of jump: Direction the player will be facing
        /// </summary>
        public byte PlayerDirection
        {
            get { return (byte)this.Params["Direction"]; }
            set { this.Params["Direction"] = value; }
        }

        internal override void DecodeData()
        {
            this.Params.Clear();
            this.Params.Add("FieldId", (long)(this.Data[1] + this.Data[2] * 256));
            this.Params.Add("X", (long)(this.Data[3] + this.Data[4] * 256));
            this.Params.Add("Y", (long)(this.Data[5] + this.Data[6] * 256));
            this.Params.Add("Z", (long)(this.Data[7] + this.Data[8] * 256));
            this.Params.Add("Direction", (long)this.Data[9]);
        }
        internal override void EncodeData()
        {
            this.Data = new byte[this.Size];

            this.Data[0] = (byte)this.OpCode;
            this.Data[1] = (byte)(this.Params["FieldId"] & 0xff);
            this.Data[2] = (byte)(this.Params["FieldId"] >> 8);
            this.Data[3] = (byte)(this.Params["X"] & 0xff);
            this.Data[4] = (byte)(this.Params["X"] >> 8);
            this.Data[5] = (byte)(this.Params["Y"] & 0xff);
            this.Data[6] = (byte)(this.Params["Y"] >> 8);
            this.Data[7] = (byte)(this.Params["Z"] & 0xff);
            this.Data[8] = (byte)(this.Params["Z"] >> 8);
            this.Data[9] = this.PlayerDirection;
        }
    }
}
