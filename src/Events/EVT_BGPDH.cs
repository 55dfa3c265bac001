/*
 * Maps the background-depth event between its raw bytes and named parameters. The high nibble of
 * byte 1 is the bank, byte 2 is the layer, and bytes 3–4 hold a word value.
 */
using System.Collections.Generic;

namespace soldier.Events
{
    /// <summary>
    /// Event EVT_BGPDH
    /// </summary>
    public class EVT_BGPDH : FF7EventObject
    {
        public EVT_BGPDH()
            : base(eventOpCodes.EVT_BGPDH)
        { }

        public byte Layer
        {
            get { return (byte)Params["Layer"]; }
            set { Params["Layer"] = value; }
        }

        public StrVariables BackgroundDepth
        {
            // Each read builds a new StrVariables, so changing its members does not update Params;
            // assign the whole property instead.
            get { return new StrVariables((eventBanks)Params["Bank"], Params["Value"]); }
            set { Params["Bank"] = (int)value.Bank; Params["Value"] = value.Address; }
        }

        internal override void DecodeData()
        {
            Params.Clear();
            // The low nibble of byte 1 is ignored here, and EncodeData writes it back as zero.
            Params.Add("Bank", (long)(Data[1] >> 4));
            Params.Add("Layer", (long)Data[2]);
            Params.Add("Value", DecodeOper(Data, 3, zlen.Z_WORD, true));
        }

        internal override void EncodeData()
        {
            Data = new byte[Size];
            List<byte> data = new List<byte>();
            data.Add((byte)OpCode);
            data.Add((byte)((byte)BackgroundDepth.Bank << 4));
            data.Add(Layer);
            data.AddRange(EncodeOper(BackgroundDepth.Address, zlen.Z_WORD, true));
            Data = data.ToArray();
        }
    }
}
