/*
 * Opcode laid out as opcode byte, bank byte, entity id, then a one-byte destination address.
 * DecodeData splits Data into Params entries, the properties read and write those entries, and
 * EncodeData rebuilds Data from them. The getters index Params, so DecodeData must run, or both
 * properties must be set, before they are read.
 */
using System.Collections.Generic;

namespace soldier.Events
{
    public class EVT_GETDIR : FF7EventObject//07: 25  B1 01 10 (EVT_GETDIR)      var[ 1010] = getDir(B0) 
    {
        #region Constructors

        public EVT_GETDIR() : base(eventOpCodes.EVT_GETDIR)
        {
        }

        #endregion

        #region Properties

        public StrVariables Destination
        {
            get
            {
                // The bank is the whole byte Data[1], not a nibble as in other opcodes.
                return new StrVariables((eventBanks)Params["BankT"], Params["ValueT"]);
            }
            set
            {
                Params["BankT"] = (byte)value.Bank;
                Params["ValueT"] = value.Address;
            }
        }

        public byte EntityId
        {
            get { return (byte)Params["Entity"]; }
            set { Params["Entity"] = value; }
        }

        #endregion

        #region Methods

        internal override void DecodeData()
        {
            Params.Clear();
            Params.Add("BankT", Data[1]);
            Params.Add("Entity", Data[2]);

            Params.Add("ValueT", DecodeOper(Data, 3, zlen.Z_BYTE));
        }

        internal override void EncodeData()
        {
            int defSize = (int)Size;
            // This Size-length array is replaced at the end by the list contents, so the final
            // length is three plus whatever EncodeOper returns.
            Data = new byte[defSize];

            List<byte> ofsOptions = new List<byte>();
            ofsOptions.Add((byte)OpCode);
            ofsOptions.Add((byte)Destination.Bank);
            ofsOptions.Add(EntityId);

            ofsOptions.AddRange(EncodeOper(Destination.Address, zlen.Z_BYTE));

            Data = ofsOptions.ToArray();
        }

        #endregion
    }
}
