/*
 * Event that carries one party-character byte. DecodeData reads byte 1 into the "Character"
 * parameter, and EncodeData rebuilds a Size-byte buffer with the opcode in byte 0 and that
 * character in byte 1.
 */
using soldier;

namespace soldier.Events
{
    public class EVT_PRTYM : FF7EventObject
    {
        public EVT_PRTYM() : base(eventOpCodes.EVT_PRTYM)
        {
        }
        public PartyCharacter CharacterID
        {
            get
            {
                return (PartyCharacter)Params["Character"];
            }
            set
            {
                Params["Character"] = (long)value;
            }
        }
        internal override void DecodeData()
        {
            Params.Clear();
            Params.Add("Character", (long)Data[1]);
        }
        internal override void EncodeData()
        {
            Data = new byte[Size];
            Data[0] = (byte)OpCode;
            // The byte cast keeps only the low 8 bits of the enum value.
            Data[1] = (byte)CharacterID;
        }
    }
}
