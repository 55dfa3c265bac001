using System.Collections.Generic;

namespace soldier.Events
{
    // Used to assess how scripts deal with strings (conditional or not etc...)

    public struct StrData
    {
        public int level;   // indent level at which string is declared w/EVT_MESSAGE
        public List<eventExpressionLink> lstLink;  // logical links of the expressions that condition the string
    }

    public enum eventExpressionLink
    {
        NONE,
        AND,
        OR,
        XOR
    }
}
