using System.Collections.Generic;

namespace soldier.Events
{
    /// <summary>
    /// Model: 115 (ي)
    /// Description: Acquired X, Y coordinates
    /// Comment: Using either a character model's Id or the current party member's Id,
    ///          retrieve the 2D coordinates on the field of that object.
    /// </summary>
    public class EVT_GETAXY : FF7EventObject
    {
        public EVT_GETAXY()
            : base(eventOpCodes.EVT_GETAXY)
        { }

        // properties
        /// <summary>
        /// Model id of the character to check coordinates of, or
        /// if it's the player, current party member-6
        /// </summary>
        public byte EntityId
        {
            get { return (byte)this.Params["EntityId"]; }
            set { this.Params["EntityId"] = value; }
        }
        public StrVariables X
        {
            get { return new StrVariables((eventBanks)this.Params["BankX"], this.Params["ValueX"]); }
            set
            {
                this.Params["BankX"] = (long)value.Bank;
                this.Params["ValueX"] = value.Address;
            }
        }
        public StrVariables Y
        {
            get { return new StrVariables((eventBanks)this.Params["BankY"], this.Params["ValueY"]); }
            set
            {
                this.Params["BankY"] = (long)value.Bank;
                this.Params["ValueY"] = value.Address;
            }
        }

        internal override void DecodeData()
        {
            this.Params.Clear();
            this.Params.Add("BankX", (long)(this.Data[1] >> 4));
            this.Params.Add("BankY", (long)(this.Data[1] & 0x0f));
            this.Params.Add("EntityId", (long)this.Data[2]);
            this.Params.Add("ValueX", this.DecodeOper(this.Data, 3, zlen.Z_BYTE));
            this.Params.Add("ValueY", this.DecodeOper(this.Data, 4, zlen.Z_BYTE));
        }
        internal override void EncodeData()
        {
            this.Data = new byte[this.Size];

            List<byte> d = new List<byte>();
            d.Add((byte)this.OpCode);
            d.Add((byte)(((byte)this.X.Bank << 4) + (int)this.Y.Bank));
            d.Add(this.EntityId);
            d.AddRange(this.EncodeOper(this.X.Address, zlen.Z_BYTE));
            d.AddRange(this.EncodeOper(this.Y.Address, zlen.Z_BYTE));

            this.Data = d.ToArray();
        }
    }
}
