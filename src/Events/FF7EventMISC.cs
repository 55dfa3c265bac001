/*
 * Two single-argument events, each stored as opcode then one byte. EVT_PC keeps a party character
 * under the "Party" key and EVT_JOIN keeps a speed under "Speed".
 */
using soldier;
using System;

namespace soldier.Events
{
    public class EVT_PC : FF7EventObject
    {
        public EVT_PC() : base(eventOpCodes.EVT_PC)
        {
        }
        /// <summary>
        /// The property is named Character but the Params key is "Party"; DecodeData, EncodeData
        /// and both accessors have to use that same key.
        /// </summary>
        public PartyCharacter Character
        {
            get
            {
                return (PartyCharacter)Params["Party"];
            }
            set
            {
                Params["Party"] = (long)value;
            }
        }
        internal override void DecodeData()
        {
            Params.Clear();
            Params.Add("Party", (long)Data[1]);
        }
        internal override void EncodeData()
        {
            Data = new byte[Size];
            Data[0] = (byte)OpCode;
            // Writes the raw stored number, so any value above 255 set directly in Params keeps
            // only its low byte.
            Data[1] = (byte)Params["Party"];
        }
    }
    public class EVT_JOIN : FF7EventObject
    {
        public EVT_JOIN() : base(eventOpCodes.EVT_JOIN)
        {
        }
        public Byte Speed
        {
            get
            {
                return (Byte)Params["Speed"];
            }
            set
            {
                Params["Speed"] = (long)value;
            }
        }
        internal override void DecodeData()
        {
            Params.Clear();
            Params.Add("Speed", (long)Data[1]);
        }
        internal override void EncodeData()
        {
            Data = new byte[Size];
            Data[0] = (byte)OpCode;
            // The Speed getter reads Params, so DecodeData or the setter must fill it before
            // encoding.
            Data[1] = Speed;
        }
    }
}
