/*
 * Groups flow expressions together with the link joining them; its text comes from
 * EVTFLOW_IF.ProcessToString.
 */
using System;
using System.Collections.Generic;

namespace soldier.Events
{
    public class FlowCondition
    {
        public List<FlowExpression> exprs;
        public eventExpressionLink link;
        public FlowCondition()
        {
            exprs = new List<FlowExpression>();
        }
        public String ToString()
        {
            return EVTFLOW_IF.ProcessToString(this);
        }
    }
}
