/*
 * Converts the command that assigns X, Y and a triangle id, each as a bank/address pair.
 * DecodeData unpacks the banks from bytes 1 and 2 and the three word operands from bytes 3 to 8.
 * The properties read and write the Params entries, and EncodeData appends everything back in that
 * byte order.
 */
using System.Collections.Generic;

namespace soldier.Events
{
    /// <summary>
    /// Model: 90 (پ[)
    /// Description: Assign X, Y-coordinates and ID
    /// </summary>
    public class EVT_XYI : FF7EventObject
    {
        public EVT_XYI()
            : base(eventOpCodes.EVT_XYI)
        { }

        // properties
        /// <summary>
        /// X location of this event
        /// </summary>
        public StrVariables X
        {
            get { return new StrVariables((eventBanks)this.Params["BankX"], this.Params["ValueX"]); }
            set
            {
                this.Params["BankX"] = (long)value.Bank;
                this.Params["ValueX"] = value.Address;
            }
        }
        /// <summary>
        /// Y location of this event
        /// </summary>
        public StrVariables Y
        {
            get { return new StrVariables((eventBanks)this.Params["BankY"], this.Params["ValueY"]); }
            set
            {
                this.Params["BankY"] = (long)value.Bank;
                this.Params["ValueY"] = value.Address;
            }
        }
        /// <summary>
        /// ID of the triangle that references the player's current location
        /// </summary>
        public StrVariables TriangleId
        {
            get { return new StrVariables((eventBanks)this.Params["BankI"], this.Params["ValueI"]); }
            set
            {
                this.Params["BankI"] = (long)value.Bank;
                this.Params["ValueI"] = value.Address;
            }
        }

        internal override void DecodeData()
        {
            this.Params.Clear();
            this.Params.Add("BankX", (long)(this.Data[1] >> 4));
            this.Params.Add("BankY", (long)(this.Data[1] & 0x0f));
            // Byte 2 uses only its high nibble for the triangle bank; its low nibble is ignored
            // here and written as zero by EncodeData.
            this.Params.Add("BankI", (long)(this.Data[2] >> 4));
            // The coordinates pass the extra true flag to DecodeOper, matched in EncodeOper, while
            // the triangle id at bytes 7 and 8 does not.
            this.Params.Add("ValueX", this.DecodeOper(this.Data, 3, zlen.Z_WORD, true));
            this.Params.Add("ValueY", this.DecodeOper(this.Data, 5, zlen.Z_WORD, true));
            this.Params.Add("ValueI", this.DecodeOper(this.Data, 7, zlen.Z_WORD));
        }
        internal override void EncodeData()
        {
            this.Data = new byte[this.Size];

            List<byte> d = new List<byte>();
            d.Add((byte)this.OpCode);
            // Banks are added into one byte without masking, so X bank 1 and Y bank 2 give 0x12. A
            // bank of 16 or more would spill into its neighbour.
            d.Add((byte)(((byte)this.X.Bank << 4) + (int)this.Y.Bank));
            d.Add((byte)((byte)this.TriangleId.Bank << 4));
            d.AddRange(this.EncodeOper(this.X.Address, zlen.Z_WORD, true));
            d.AddRange(this.EncodeOper(this.Y.Address, zlen.Z_WORD, true));
            d.AddRange(this.EncodeOper(this.TriangleId.Address, zlen.Z_WORD));

            this.Data = d.ToArray();
        }
    }
}
