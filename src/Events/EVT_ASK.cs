/*
 * Maps one event's payload of at least seven bytes to named values and back: byte 0 is the opcode,
 * byte 1 the bank and byte 6 the address of the Choice variable, and bytes 2 to 5 are window,
 * message, first and last choice. DecodeData fills Params from Data, the properties read and write
 * Params, and EncodeData rebuilds Data from them.
 */
namespace soldier.Events
{
    public class EVT_ASK : FF7EventObject
    {
        public EVT_ASK()
            : base(eventOpCodes.EVT_ASK)
        {
        }

        public byte IdWindow { get { return (byte)Params["IdWindow"]; } set { Params["IdWindow"] = value; } }
        public byte IdMessage { get { return (byte)Params["IdMessage"]; } set { Params["IdMessage"] = value; } }
        public byte FirstChoice { get { return (byte)Params["FirstChoice"]; } set { Params["FirstChoice"] = value; } }
        public byte LastChoice { get { return (byte)Params["LastChoice"]; } set { Params["LastChoice"] = value; } }
        /// <summary>
        /// Each get builds a new StrVariables from the Bank and Value entries, so changing the
        /// returned value does not update Params.
        /// </summary>
        public StrVariables Choice { get { return new StrVariables((eventBanks)Params["Bank"], Params["Value"]); } set { Params["Bank"] = (long)value.Bank; Params["Value"] = value.Address; } }

        internal override void DecodeData()
        {
            // Cleared first because Dictionary.Add throws on a key that is already present.
            Params.Clear();
            Params.Add("Bank", Data[1]);
            Params.Add("Value", DecodeOper(Data, 6, zlen.Z_BYTE, false));
            Params.Add("IdWindow", Data[2]);
            Params.Add("IdMessage", Data[3]);
            Params.Add("FirstChoice", Data[4]);
            Params.Add("LastChoice", Data[5]);
            return;
        }
        internal override void EncodeData()
        {
            Data = new byte[Size];
            Data[0] = (byte)OpCode;
            Data[1] = (byte)Params["Bank"];
            Data[2] = (byte)Params["IdWindow"];
            Data[3] = (byte)Params["IdMessage"];
            Data[4] = (byte)Params["FirstChoice"];
            Data[5] = (byte)Params["LastChoice"];
            Data[6] = EncodeOper(Params["Value"], zlen.Z_BYTE, false)[0];
            return;
        }
    }
}
