using System.Collections.Generic;

namespace soldier.Events
{
    // //EVTFLOW_UNTIL,U1,U2,U3,... Ux,
    // 
    // n - number of U statements
    // 
    // All Ux follow the format: 
    // Uc,Ul,[operon],[0x10],[0x06][Stat3][Stat4]
    // 
    // Uc = 8 bits - Indicates whether to logical AND or OR Ux with the previous U statement
    // Ul = 8 bits - length of Ux in bytes (excluding Uc)
    // 
    // If the length field is > 100 then logical operations are performed across the whole block (U1 then U2 then U3)
    // If the length field is <100 then logical operations are only performed a single line of script
    // 
    // bit 0 and bit 2 (0x1 & 0x4) - 'OR' with the previous U statement found before a NULL or a CALLSUB in the last N U statements
    // otherwise the 'U' data is used as a whole with CALLSUB/NULL

    public class EVTFLOW_UNTIL : FF7EventObjectFlow
    {
        #region Constructors

        public EVTFLOW_UNTIL() : base(eventOpCodes.EVTFLOW_UNTIL)
        {
            _expressions = new List<FlowExpression>();
        }

        #endregion

        #region Properties

        List<FlowExpression> _expressions;
        public List<FlowExpression> Expressions
        {
            get { return _expressions; }
            set { _expressions = value; }
        }

        #endregion

        #region Custom FF7 Types

        public static DataToStringFunc DataToStringPrototype = delegate(EVTFLOW_UNTIL pEvent)
        {
            return pEvent.ToString();
        };

        public delegate string DataToStringFunc(EVTFLOW_UNTIL pEvent);

        #endregion
    }
}
