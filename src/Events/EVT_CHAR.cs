/*
 * Reads and writes the two-byte change-model command: DecodeData stores byte 1 as the MODEL entry
 * in Params, ModelId exposes it, and EncodeData writes the opcode and that entry back into a fresh
 * Size-byte array.
 */
namespace soldier.Events
{
    /// <summary>
    /// Model: 88
    /// Description: Change character model
    /// </summary>
    public class EVT_CHAR : FF7EventObject
    {
        public EVT_CHAR()
            : base(eventOpCodes.EVT_CHAR)
        { }

        // properties
        /// <summary>
        /// Id of the new character model
        /// </summary>
        public byte ModelId
        {
            get { return (byte)this.Params["MODEL"]; }
            set { this.Params["MODEL"] = value; }
        }

        internal override void DecodeData()
        {
            this.Params.Clear();
            this.Params.Add("MODEL", (long)this.Data[1]);
        }
        internal override void EncodeData()
        {
            this.Data = new byte[this.Size];

            this.Data[0] = (byte)(int)this.OpCode;
            this.Data[1] = (byte)this.Params["MODEL"];
        }
    }
}
