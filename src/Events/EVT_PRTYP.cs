/*
 * Carries one operand byte, a party character ID, which is read from offset 1 and cast to
 * PartyCharacter.
 */
namespace soldier.Events {
    public class EVT_PRTYP : FF7EventObject {
        public EVT_PRTYP() : base(eventOpCodes.EVT_PRTYP) { }
        public PartyCharacter CharacterID {
            get { return (PartyCharacter)Params["Character"]; }
            set { Params["Character"] = (long)value; }
        }
        internal override void DecodeData() {
            Params.Clear();
            Params.Add("Character", this.Data[1]);
        }
        internal override void EncodeData() {
            this.Data = new byte[this.Size];
            this.Data[0] = (byte)this.OpCode;
            // The enum value is written back as a single byte, so it must lie in 0 to 255.
            this.Data[1] = (byte)CharacterID;
        }
    }
}
