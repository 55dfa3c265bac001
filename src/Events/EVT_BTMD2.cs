/*
 * Converts one four-byte battle-mode value stored high byte first after the opcode byte.
 * DecodeData rebuilds the number from Data[1..4] into the BattleProperties entry of Params. The
 * property casts that entry to and from BattleProperty, and EncodeData writes it back in the same
 * byte order.
 */
using System;
using System.Text;

namespace soldier.Events
{
    public class EVT_BTMD2 : FF7EventObject
       {
        public EVT_BTMD2()
            : base(eventOpCodes.EVT_BTMD2)
        {
        }

        public BattleProperty BattleProperties
        {
            get { return (BattleProperty)Params["BattleProperties"]; }
            set { Params["BattleProperties"] = (uint)value; }
        }

        internal override void DecodeData()
        {
            Params.Clear();
            Params.Add("BattleProperties", 0);

            // Each byte is weighted by its position, so bytes 01 02 03 04 sum to 0x01020304 =
            // 16909060.
            Params["BattleProperties"] += (Data[1] * (16777216));
            Params["BattleProperties"] += (Data[2] * (65536));
            Params["BattleProperties"] += (Data[3] * (256));
            Params["BattleProperties"] += Data[4];
        }

        internal override void EncodeData()
        {
            Data = new byte[Size];
            Data[0] = (byte)OpCode;
            // On a little-endian machine, GetBytes indexes 3 to 0 are the low four bytes taken
            // from the top down, which mirrors the decode.
            Data[1] = BitConverter.GetBytes(Params["BattleProperties"])[3];
            Data[2] = BitConverter.GetBytes(Params["BattleProperties"])[2];
            Data[3] = BitConverter.GetBytes(Params["BattleProperties"])[1];
            Data[4] = BitConverter.GetBytes(Params["BattleProperties"])[0];
        }
    }
}
