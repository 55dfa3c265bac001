/*
 * Converts the ladder command between its 15 raw bytes and its fields. These are four bank/address
 * pairs for X, Y, Z and the triangle id, followed by four plain bytes for key, animation,
 * direction and speed. DecodeData fills Params from Data, the properties read and write those
 * entries, and EncodeData rebuilds Data from the properties in the same byte order. Every key must
 * be in Params before encoding.
 */
using System.Collections.Generic;

namespace soldier.Events
{
    /// <summary>
    /// Model: 165 (ھ)
    /// Description: Ladder character ride specification XYZid character model keycode animation
    /// </summary>
    public class EVT_LADER : FF7EventObject
    {
        public EVT_LADER()
            : base(eventOpCodes.EVT_LADER)
        { }

        // properties
        /// <summary>
        /// X location of the ladder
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
        /// Y location of the ladder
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
        /// Z location of the ladder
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
        /// <summary>
        /// ID of the triangle that contains the ladder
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
        public byte KeyId
        {
            get { return (byte)this.Params["Keys"]; }
            set { this.Params["Keys"] = value; }
        }
        public byte Animation
        {
            get { return (byte)this.Params["Animation"]; }
            set { this.Params["Animation"] = value; }
        }
        public byte Direction
        {
            get { return (byte)this.Params["Direction"]; }
            set { this.Params["Direction"] = value; }
        }
        public byte Speed
        {
            get { return (byte)this.Params["Speed"]; }
            set { this.Params["Speed"] = value; }
        }

        internal override void DecodeData()
        {
            this.Params.Clear();
            // Byte 1 packs the X bank (high nibble) and the Y bank (low nibble), and byte 2 does
            // the same for Z and the triangle id. For example, bytes 0x12 0x30 give banks X 1, Y
            // 2, Z 3 and I 0.
            this.Params.Add("BankX", (long)(this.Data[1] >> 4));
            this.Params.Add("BankY", (long)(this.Data[1] & 0x0f));
            this.Params.Add("BankZ", (long)(this.Data[2] >> 4));
            this.Params.Add("BankI", (long)(this.Data[2] & 0x0f));
            // Each operand is a word, two bytes apart: X at 3, Y at 5, Z at 7 and the triangle at
            // 9. The three coordinates pass the extra true flag to both DecodeOper and EncodeOper,
            // while the triangle id does not, so keep the flags matched on both sides.
            this.Params.Add("ValueX", this.DecodeOper(this.Data, 3, zlen.Z_WORD, true));
            this.Params.Add("ValueY", this.DecodeOper(this.Data, 5, zlen.Z_WORD, true));
            this.Params.Add("ValueZ", this.DecodeOper(this.Data, 7, zlen.Z_WORD, true));
            this.Params.Add("ValueI", this.DecodeOper(this.Data, 9, zlen.Z_WORD));
            // The four trailing single bytes sit at offsets 11 to 14, after the last word operand
            // ends at byte 10.
            this.Params.Add("Keys", (long)this.Data[11]);
            this.Params.Add("Animation", (long)this.Data[12]);
            this.Params.Add("Direction", (long)this.Data[13]);
            this.Params.Add("Speed", (long)this.Data[14]);
        }
        internal override void EncodeData()
        {
            this.Data = new byte[this.Size];

            List<byte> d = new List<byte>();
            d.Add((byte)this.OpCode);
            // Banks are added into the shared byte without masking, so each must be below 16.
            d.Add((byte)(((byte)this.X.Bank << 4) + (int)this.Y.Bank));
            d.Add((byte)(((byte)this.Z.Bank << 4) + (int)this.TriangleId.Bank));
            d.AddRange(this.EncodeOper(this.X.Address, zlen.Z_WORD, true));
            d.AddRange(this.EncodeOper(this.Y.Address, zlen.Z_WORD, true));
            d.AddRange(this.EncodeOper(this.Z.Address, zlen.Z_WORD, true));
            d.AddRange(this.EncodeOper(this.TriangleId.Address, zlen.Z_WORD));
            // These byte-sized properties are appended last and in decode order; reordering them
            // would swap fields on the next decode.
            d.Add(this.KeyId);
            d.Add(this.Animation);
            d.Add(this.Direction);
            d.Add(this.Speed);

            this.Data = d.ToArray();
        }
    }
}
