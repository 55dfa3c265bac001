/*
 * Event opcode with one operand byte, the disc ID, kept in Params under "DiskID" between
 * DecodeData and EncodeData.
 */
namespace soldier.Events
{
    public class EVT_DSKCG
        : FF7EventObject
    {
        public EVT_DSKCG()
            : base(eventOpCodes.EVT_DSKCG)
        {
        }

        /// <summary>
        /// ID of the Disc.
        /// </summary>
        public byte DiskID
        {
            get
            {
                return (byte)Params["DiskID"];
            }
            set
            {
                Params["DiskID"] = value;
            }
        }

        internal override void DecodeData()
        {
            Params.Clear();
            Params["DiskID"] = Data[1];
        }

        internal override void EncodeData()
        {
            Data = new byte[Size];

            Data[0] = (byte)OpCode;
            // Reads the entry that DecodeData or the DiskID setter stored.
            Data[1] = (byte)Params["DiskID"];
        }
    }
}
