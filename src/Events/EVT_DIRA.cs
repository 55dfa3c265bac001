/*
 * Models an instruction whose only operand is an entity id byte at Data[1], kept in Params under
 * EntityId for decode, property access and encode.
 */
namespace soldier.Events
{
    public class EVT_DIRA : FF7EventObject
    {
        public EVT_DIRA() : base(eventOpCodes.EVT_DIRA) { }

        public byte EntityId
        {
            get { return (byte)Params["EntityId"]; }
            set { Params["EntityId"] = (long)value; }
        }

        // Méthodes internes
        internal override void DecodeData()
        {
            Params.Clear();

            Params.Add("EntityId", (long)Data[1]);
        }

        internal override void EncodeData()
        {
            Data = new byte[Size];
            Data[0] = (byte)OpCode;

            // Reads Params directly, so DecodeData or the EntityId setter must have stored the
            // entry first.
            Data[1] = (byte)Params["EntityId"];
        }
    }
}
