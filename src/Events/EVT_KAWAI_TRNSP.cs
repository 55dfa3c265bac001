/*
 * Maps one switch byte at index 3 to the Transparency flag and writes it back after a three-byte
 * header of opcode high byte, Size, and opcode low byte.
 */
namespace soldier.Events
{
    public class EVT_KAWAI_TRNSP : FF7EventObject
    {
        public EVT_KAWAI_TRNSP() : base(eventOpCodes.EVT_KAWAI_TRNSP) { }

        public bool Transparency
        {
            get
            {
                // Only a stored 1 counts as on; 2 or any other nonzero value reads as false.
                return (Params["Switch"] == 1);
            }
            set
            {
                Params["Switch"] = (value ? 1 : 0);
            }
        }

        internal override void DecodeData()
        {
            Params.Clear();

            Params.Add("Switch", Data[3]);
        }

        internal override void EncodeData()
        {
            Data = new byte[Size];

            // For an opcode of 0x1234 the header becomes 0x12, Size, 0x34.
            Data[0] = (byte)((int)OpCode >> 8);
            Data[1] = (byte)Size;
            Data[2] = (byte)((int)OpCode & 0xFF);
            Data[3] = (byte)Params["Switch"];
        }


    }
}
