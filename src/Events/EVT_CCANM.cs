/*
 * Models an instruction with an animation byte at Data[1] and an action byte at Data[3]. The byte
 * between them is not kept in Params: it is ignored on decode and rewritten as a constant on
 * encode.
 */
using System;

namespace soldier.Events
{
    public class EVT_CCANM : FF7EventObject
    {
        public EVT_CCANM() : base(eventOpCodes.EVT_CCANM) { }

        public byte Animation
        {
            get { return (byte)Params["Animation"]; }
            set { Params["Animation"] = (long)value; }
        }
        
        public byte Action
        {
            get { return (byte)Params["Action"]; }
            set { Params["Action"] = (long)value; }
        }

        // Méthodes internes
        internal override void DecodeData()
        {
            Params.Clear();

            Params.Add("Animation", (long)Data[1]);
            // Data[2] is skipped, so whatever it held is replaced by 1 when EncodeData runs.
            Params.Add("Action", (long)Data[3]);
        }

        internal override void EncodeData()
        {
            Data = new byte[Size];
            Data[0] = (byte)OpCode;

            Data[1] = Animation;
            // Always written as 1, whatever the decoded instruction contained at this position.
            Data[2] = 0b00000001;
            Data[3] = Action;
        }
    }
}
