/*
 * Event opcode with one operand byte, the tutorial number, kept in Params under "TutorId".
 */
namespace soldier.Events
{
    public class EVT_TUTOR
        : FF7EventObject
    {
        public EVT_TUTOR()
            : base(eventOpCodes.EVT_TUTOR)
        {
        }

        /// <summary>
        /// Number of the tutorial.
        /// </summary>
        public byte Tutorial
        {
            get
            {
                return (byte)Params["TutorId"];
            }
            set
            {
                Params["TutorId"] = value;
            }
        }

        internal override void DecodeData()
        {
            Params.Clear();
            Params.Add("TutorId", Data[1]);
        }

        internal override void EncodeData()
        {
            Data = new byte[Size];

            Data[0] = (byte)OpCode;
            // Written through the Tutorial property, so it needs the entry from DecodeData or the
            // setter.
            Data[1] = Tutorial;
        }
    }
}
