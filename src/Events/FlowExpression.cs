/*
 * One node of a flow condition: either a comparison of two operands under a condition, or a nested
 * FlowCondition held in cond.
 */
using System;

namespace soldier.Events
{
    public class FlowExpression
    {
        public StrVariables ope1;
        public StrVariables ope2;
        public eventConditions condLink;
        public FlowCondition cond;
        /// <summary>Opcode of the IF this expression was decoded from (kept when saving).</summary>
        public eventOpCodes? opCode;
        /// <summary>
        /// Leaf form: cond stays null, so ToString renders the comparison.
        /// </summary>
        public FlowExpression(StrVariables pOpe1, StrVariables pOpe2, eventConditions pCond)
        {
            ope1 = pOpe1;
            ope2 = pOpe2;
            condLink = pCond;
        }
        /// <summary>
        /// Nested form: only cond is set, so ToString renders the group.
        /// </summary>
        public FlowExpression(FlowCondition pCond)
        {
            cond = pCond;
        }
        public String ToString()
        {
            if (cond == null)
            {
                // Each operand is rendered at word width when IsWord() is true, and as signed when
                // its Address is negative, so an address of -5 is shown signed.
                return FF7EventObject.DecodeCondition(FF7EventObject.DecodeParamValue(ope1, ope1.IsWord() ? zlen.Z_WORD : zlen.Z_BYTE, ope1.Address < 0), FF7EventObject.DecodeParamValue(ope2, ope2.IsWord() ? zlen.Z_WORD : zlen.Z_BYTE, ope2.Address < 0), condLink);
            }
            else
            {
                return EVTFLOW_IF.ProcessToString(cond);
            }
        }
    }
}
