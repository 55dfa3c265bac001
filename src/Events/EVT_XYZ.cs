/*
 * Converts the command that assigns X, Y and Z, each as a bank/address pair with a word operand.
 * DecodeData reads the banks from bytes 1 and 2 and the operands from bytes 3, 5 and 7. The
 * properties read and write those Params entries, and EncodeData appends them back in the same
 * order.
 */
using System.Collections.Generic;

namespace soldier.Events
{
    /// <summary>
    /// Model: 103 (ع)
    /// Description: Assign X, Y, Z
    /// </summary>
    public class EVT_XYZ : FF7EventObject
    {
        public EVT_XYZ()
            : base(eventOpCodes.EVT_XYZ)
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
        /// Z location of this event
        /// </summary>
        public StrVariables Z
        {
            get { return new StrVariables((eventBanks)this.Params["BankZ"], this.Params["ValueZ"]); }
            set
            {
                this.Params["BankZ"] = (long)value.Bank;
                this.Params["ValueZ"] = value.Address;
            }
        }

        internal override void DecodeData()
        {
            this.Params.Clear();
            this.Params.Add("BankX", (long)(this.Data[1] >> 4));
            this.Params.Add("BankY", (long)(this.Data[1] & 0x0f));
            // Z's bank sits in the high nibble of byte 2; the low nibble is not read, and
            // EncodeData leaves it zero.
            this.Params.Add("BankZ", (long)(this.Data[2] >> 4));
            // All three operands pass the extra true flag, and EncodeData passes it too, so the
            // two sides stay matched.
            this.Params.Add("ValueX", this.DecodeOper(this.Data, 3, zlen.Z_WORD, true));
            this.Params.Add("ValueY", this.DecodeOper(this.Data, 5, zlen.Z_WORD, true));
            this.Params.Add("ValueZ", this.DecodeOper(this.Data, 7, zlen.Z_WORD, true));
        }
        internal override void EncodeData()
        {
            this.Data = new byte[this.Size];

            List<byte> d = new List<byte>();
            d.Add((byte)this.OpCode);
            // With X bank 1 and Y bank 2 this byte is 0x12. The banks are summed unmasked, so each
            // must stay below 16.
            d.Add((byte)(((byte)this.X.Bank << 4) + (int)this.Y.Bank));
            d.Add((byte)((byte)this.Z.Bank << 4));
            d.AddRange(this.EncodeOper(this.X.Address, zlen.Z_WORD, true));
            d.AddRange(this.EncodeOper(this.Y.Address, zlen.Z_WORD, true));
            d.AddRange(this.EncodeOper(this.Z.Address, zlen.Z_WORD, true));

            this.Data = d.ToArray();
        }
    }
}
