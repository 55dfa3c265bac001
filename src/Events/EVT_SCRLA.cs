/*
 * Converts a scroll command. Byte 1 is the speed's bank, a word operand for the speed starts at
 * offset 2, byte 4 is the entity id and byte 5 is the scroll type. DecodeData copies these into
 * Params, and Speed, EntityId and Scroll read and write those entries. EncodeData appends them in
 * the same order.
 */
using System.Collections.Generic;
using System.Linq;

namespace soldier.Events
{
    public class EVT_SCRLA : FF7EventObject
    {
        public EVT_SCRLA()
            : base(eventOpCodes.EVT_SCRLA)
        {
        }

        public StrVariables Speed
        {
            get { return new StrVariables((eventBanks)Params["Bank"], Params["Value"]); }
            set { Params["Bank"] = (byte)value.Bank; Params["Value"] = value.Address; }
        }

        public byte EntityId
        {
            get { return (byte)Params["EntityId"]; }
            set { Params["EntityId"] = value; }
        }

        public ScrollType Scroll
        {
            get { return (ScrollType)Params["Scroll"]; }
            set { Params["Scroll"] = (uint)value; }
        }

        internal override void DecodeData()
        {
            Params.Clear();
            Params.Add("Bank", Data[1]);
            Params.Add("Value", DecodeOper(Data, 2, zlen.Z_WORD, false));
            Params.Add("EntityId", Data[4]);
            // Byte 5 follows the two-byte speed operand. Changing the operand width would move
            // both EntityId and Scroll.
            Params.Add("Scroll", Data[5]);
        }

        internal override void EncodeData()
        {
            Data = new byte[Size];
            List<byte> finalData = new List<byte>();

            finalData.Add((byte)OpCode);
            finalData.Add((byte)Speed.Bank);
            finalData.AddRange(EncodeOper(Speed.Address, zlen.Z_WORD, false));
            finalData.Add(EntityId);
            // The enum is cast to a single byte, so only its low eight bits are written.
            finalData.Add((byte)Scroll);

            Data = finalData.ToArray();
        }
    }
}
