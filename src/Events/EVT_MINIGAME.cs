namespace soldier.Events
{
    public class EVT_MINIGAME
        : FF7EventObject
    {
        public EVT_MINIGAME()
            : base(eventOpCodes.EVT_MINIGAME)
        {
        }

        /// <summary>
        /// ID of the map in which the minigame starts.
        /// </summary>
        public ushort MapID
        {
            get
            {
                return (ushort)Params["MapID"];
            }
            set
            {
                Params["MapID"] = value;
            }
        }
        /// <summary>
        /// Horizontal position of the player when the minigame starts.
        /// </summary>
        public short X
        {
            get
            {
                return (short)Params["X"];
            }
            set
            {
                Params["X"] = value;
            }
        }
        /// <summary>
        /// Vertical position of the player when the minigame starts.
        /// </summary>
        public short Y
        {
            get
            {
                return (short)Params["Y"];
            }
            set
            {
                Params["Y"] = value;
            }
        }
        /// <summary>
        /// ID of the triangle in which the player is located when the minigame starts.
        /// </summary>
        public short Z
        {
            get
            {
                return (short)Params["Z"];
            }
            set
            {
                Params["Z"] = value;
            }
        }
        /// <summary>
        /// A variable specific to the minigame, which has no use in the PC version.
        /// </summary>
        public byte GameSpecificValue
        {
            get
            {
                return (byte)Params["GameSpecificValue"];
            }
            set
            {
                Params["GameSpecificValue"] = value;
            }
        }
        /// <summary>
        /// The ID of the minigame.
        /// </summary>
        public Minigames GameID
        {
            get
            {
                return (Minigames)Params["GameID"];
            }
            set
            {
                Params["GameID"] = (uint)value;
            }
        }

        internal override void DecodeData()
        {
            Params.Clear();
            Params.Add("MapID", Data[1] + (Data[2] * 256));
            Params.Add("X", Data[3] + (Data[4] * 256));
            Params.Add("Y", Data[5] + (Data[6] * 256));
            Params.Add("Z", Data[7] + (Data[8] * 256));
            Params.Add("GameSpecificValue", Data[9]);
            Params.Add("GameID", Data[10]);
        }

        internal override void EncodeData()
        {
            Data = new byte[Size];

            Data[0] = (byte)OpCode;
            Data[1] = (byte)(Params["MapID"] & 0xFF);
            Data[2] = (byte)(Params["MapID"] >> 8);
            Data[3] = (byte)(Params["X"] & 0xFF);
            Data[4] = (byte)(Params["X"] >> 8);
            Data[5] = (byte)(Params["Y"] & 0xFF);
            Data[6] = (byte)(Params["Y"] >> 8);
            Data[7] = (byte)(Params["Z"] & 0xFF);
            Data[8] = (byte)(Params["Z"] >> 8);
            Data[9] = (byte)Params["GameSpecificValue"];
            Data[10] = (byte)Params["GameID"];
        }
    }
}
