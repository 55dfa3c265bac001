/*
 * Maps a party-setup command that names three characters directly, one byte each at offsets 1 to
 * 3, with no variable banks. DecodeData stores the raw bytes under Character1 to Character3, and
 * EncodeData writes the properties back after the opcode.
 */
namespace soldier.Events
{
    /// <summary>
    /// 0xED
    /// </summary>
    public class EVT_PRTYE : FF7EventObject
    {
        public EVT_PRTYE() : base(eventOpCodes.EVT_PRTYE) { }

        public PartyCharacter FirstCharacter
        {
            get
            {
                return (PartyCharacter)this.Params["Character1"];
            }
            set
            {
                // The value is stored as a number through uint and long. EncodeData later narrows
                // it to one byte, so values above 255 lose their high bits.
                this.Params["Character1"] = (long)value;
            }
        }

        public PartyCharacter SecondCharacter
        {
            get
            {
                return (PartyCharacter)this.Params["Character2"];
            }
            set
            {
                this.Params["Character2"] = (long)value;
            }
        }

        public PartyCharacter ThirdCharacter
        {
            get
            {
                return (PartyCharacter)this.Params["Character3"];
            }
            set
            {
                this.Params["Character3"] = (long)value;
            }
        }

        internal override void DecodeData()
        {
            //edXXXXYYZZ
            this.Params.Clear();

            this.Params.Add("Character1", this.Data[1]);
            this.Params.Add("Character2", this.Data[2]);
            this.Params.Add("Character3", this.Data[3]);
        }

        internal override void EncodeData()
        {
            //edXXXXYYZZ
            this.Data = new byte[this.Size];

            Data[0] = (byte)this.OpCode;
            // Any bytes past offset 3 of the Size-length array stay zero.
            Data[1] = (byte)this.FirstCharacter;
            Data[2] = (byte)this.SecondCharacter;
            Data[3] = (byte)this.ThirdCharacter;
        }
    }
}
