/*
 * Two-byte opcode: the opcode, then a music id. DecodeData copies Data[1] into the "Music" entry,
 * and EncodeData writes it back after the opcode.
 */
namespace soldier.Events
{
    public class EVT_MUSIC : FF7EventObject //04: B0 26 00 (EVT_MUSIC)         B0{[var0000] } 
    {
        #region Constructors

        public EVT_MUSIC()
            : base(eventOpCodes.EVT_MUSIC)
        {
        }

        #endregion

        #region Properties

        public byte MusicID
        {
            get { return (byte)Params["Music"]; }
            set { Params["Music"] = value; }
        }

        #endregion

        #region Methods

        internal override void DecodeData()
        {
            Params.Clear();
            Params.Add("Music", Data[1]);
        }

        internal override void EncodeData()
        {
            int defSize = (int)Size;
            // Size must be at least 2, or the write to Data[1] throws.
            Data = new byte[defSize];

            Data[0] = (byte)OpCode;
            Data[1] = MusicID;
        }

        #endregion
    }
}
