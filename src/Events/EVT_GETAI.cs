/*
 * Event opcode with a destination variable and an entity ID. Byte 1 is the destination bank, byte
 * 2 the entity ID and byte 3 the destination value, read as a one-byte operand. EncodeData writes
 * the same order back from the Destination and EntityID properties.
 */
using System.Collections.Generic;
using System.Linq;

namespace soldier.Events
{
    public class EVT_GETAI
        : FF7EventObject
    {
        public EVT_GETAI()
            : base(eventOpCodes.EVT_GETAI)
        {
        }

        /// <summary>
        /// The destination memory variable address.
        /// </summary>
        public StrVariables Destination
        {
            get
            {
                return new StrVariables(
                        (eventBanks)Params["BankT"],
                        Params["ValueT"]);
            }
            set
            {
                Params["BankT"] = (long)value.Bank;
                Params["ValueT"] = value.Address;
            }
        }
        public byte EntityID
        {
            get
            {
                return (byte)Params["Entity"];
            }
            set
            {
                Params["Entity"] = value;
            }
        }

        internal override void DecodeData()
        {
            Params.Clear();
            // The entity ID sits between the bank and the value, so the bank and value of one
            // variable are not adjacent.
            Params.Add("BankT", Data[1]);
            Params.Add("Entity", Data[2]);
            Params.Add("ValueT", DecodeOper(Data, 3, zlen.Z_BYTE, false));
        }

        internal override void EncodeData()
        {
            Data = new byte[Size];

            // Build content.
            List<byte> l_lstData = new List<byte>();
            l_lstData.Add((byte)OpCode);
            // Bank first, then the entity ID, then the value, matching the offsets DecodeData
            // reads.
            l_lstData.Add((byte)Destination.Bank);
            l_lstData.Add(EntityID);
            l_lstData.AddRange(EncodeOper((long)Destination.Address, zlen.Z_BYTE, false));
            Data = l_lstData.ToArray();
        }
    }
}
