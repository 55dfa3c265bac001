/*
 * Event opcode that marks a character as available or unavailable: byte 1 is a switch and byte 2
 * the character, both stored in Params.
 */
namespace soldier.Events
{
    public class EVT_MMBud
        : FF7EventObject
    {
        public EVT_MMBud()
            : base(eventOpCodes.EVT_MMBud)
        {
        }

        /// <summary>
        /// ID of the character in his position in the characters list.
        /// </summary>
        public PartyCharacter Character
        {
            get
            {
                return (PartyCharacter)Params["Character"];
            }
            set
            {
                Params["Character"] = (uint)value;
            }
        }
        /// <summary>
        /// TRUE if available, FALSE if unavailable.
        /// </summary>
        public bool IsAvailable
        {
            get
            {
                // Only the value 1 counts as available; any other switch byte reads as
                // unavailable.
                return Params["Switch"] == 1;
            }
            set
            {
                Params["Switch"] = value ? 1 : 0;
            }
        }

        internal override void DecodeData()
        {
            Params.Clear();
            Params.Add("Switch", Data[1]);
            Params.Add("Character", Data[2]);
        }

        internal override void EncodeData()
        {
            Data = new byte[Size];

            Data[0] = (byte)OpCode;
            Data[1] = (byte)Params["Switch"];
            // Written through the Character property, which casts the stored value to
            // PartyCharacter and then back to a byte.
            Data[2] = (byte)Character;
        }
    }
}
