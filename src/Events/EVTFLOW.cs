/*
 * Converts an editor-side condition tree into a flat list of script commands, renders that tree as
 * text, and encodes or decodes the bytes of a few single commands. EVTFLOW_IF encodes by seeding
 * the shared m_result list with the command that follows it in CurrentScript. It then walks the
 * tree recursively and inserts each new conditional or unconditional jump at the front of that
 * list, so later insertions come earlier in the output. Jump targets are Ids of commands already
 * in the list, so the order of processing decides where each jump points.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace soldier.Events {
    public class EVTFLOW_IF : FF7EventObjectFlow {
        FlowCondition m_condition;
        CEventList m_result;
        public EVTFLOW_IF()
            : base(eventOpCodes.EVTFLOW_IF) {
            EventType = eventFlowTypes.IF;
            m_condition = new FlowCondition();
            m_result = new CEventList();
        }
        public FlowCondition Condition {
            get { return m_condition; }
            set { m_condition = value; }
        }
        /// <summary>
        /// Each read re-encodes from scratch and stamps every produced command, including the
        /// seeded follow-on command, with this command's script.
        /// </summary>
        public CEventList EncodedCondition {
            get {
                CEventList tmp_lst = EncodeFlowCondition(m_condition);
                foreach (FF7EventObject evt in tmp_lst)
                    evt.CurrentScript = CurrentScript;
                return tmp_lst;
            }
        }
        /// <summary>
        /// Byte compare is the default, and unsigned word is used when either side is a word.
        /// Signed word wins whenever either side is a literal (NULL bank) with a negative value,
        /// even if both sides are bytes: a byte variable compared with literal -1 yields EVT_IFSW.
        /// </summary>
        public eventOpCodes DetermineTypeIf(FlowExpression pExpr) {
            eventOpCodes opc = eventOpCodes.EVT_IFUB;
            if (pExpr.opCode.HasValue)
                return pExpr.opCode.Value;
            if (pExpr.ope1.IsWord() || pExpr.ope2.IsWord()) {
                if ((pExpr.ope1.Bank == eventBanks.NULL && pExpr.ope1.Address < 0) || (pExpr.ope2.Bank == eventBanks.NULL && pExpr.ope2.Address < 0))
                    opc = eventOpCodes.EVT_IFSW;
                else
                    opc = eventOpCodes.EVT_IFUW;
            } else {
                if ((pExpr.ope1.Bank == eventBanks.NULL && pExpr.ope1.Address < 0) || (pExpr.ope2.Bank == eventBanks.NULL && pExpr.ope2.Address < 0))
                    opc = eventOpCodes.EVT_IFSW;
            }
            return opc;
        }
        /// <summary>
        /// The cast needs the factory to return an FF7EventIF for every opcode DetermineTypeIf can
        /// produce. Jump is left for the caller to set.
        /// </summary>
        public FF7EventIF CreateIf(FlowExpression pExpr) {
            FF7EventIF tmp_eif = (FF7EventIF)CFieldManager.CreateEvent(DetermineTypeIf(pExpr));
            tmp_eif.FirstValue = pExpr.ope1;
            tmp_eif.SecondValue = pExpr.ope2;
            tmp_eif.Condition = pExpr.condLink;
            tmp_eif.JumpToEnd = true;
            return tmp_eif;
        }
        /// <summary>
        /// Prepends the test for one leaf according to the parent link. NONE and AND only add the
        /// test, pointing past pEvt when one is given. OR adds a test aimed at the current head,
        /// followed by an unconditional jump to pEvt, or to the list's last command when there is
        /// none. XOR adds nothing.
        /// </summary>
        void AddLink(FlowExpression pExpr, CEventList pLst,
                     eventExpressionLink pLink, FF7EventObject pEvt) {
            switch (pLink) {
                case eventExpressionLink.NONE:
                    FF7EventIF t_none = CreateIf(pExpr);
                    if (pEvt != null)
                        t_none.Jump = pLst[pLst.IndexOf(pEvt) + 1].Id;
                    if (pLst.Count > 0)
                        pLst.Insert(0, t_none, false);
                    else
                        pLst.Add(t_none, false);
                    break;
                case eventExpressionLink.AND:
                    FF7EventIF t_andif = CreateIf(pExpr);
                    if (pEvt != null)
                        t_andif.Jump = pLst[pLst.IndexOf(pEvt) + 1].Id;
                    pLst.Insert(0, t_andif, false);
                    break;
                // Example: with [if_a, next] and no pEvt, this yields [if_b, jmp, if_a, next],
                // where if_b jumps to if_a and jmp jumps to next.
                case eventExpressionLink.OR:
                    FF7EventIF t_orif = CreateIf(pExpr);
                    EVT_JMPF t_jmp = new EVT_JMPF();
                    t_orif.Jump = pLst[0].Id;
                    if (pEvt == null)
                        t_jmp.Jump = pLst[pLst.Count - 1].Id;
                    else
                        t_jmp.Jump = pEvt.Id;
                    pLst.Insert(0, t_jmp, false);
                    pLst.Insert(0, t_orif, false);
                    break;
                case eventExpressionLink.XOR:
                    break;
            }
        }
        /// <summary>
        /// Recurses into each nested group. Under OR, once the list holds more than the seed, an
        /// unconditional jump to the list's last command is prepended before each group and becomes
        /// the pEvt that the group's tests point past.
        /// </summary>
        void WorkOnSubExpressions(List<FlowExpression> pExpressions,
                                  eventExpressionLink pLink, FF7EventObject pEvt) {
            List<FlowExpression> tmp_exprs = pExpressions.FindAll(pMatch => pMatch.cond != null);
            foreach (FlowExpression tmp_expr in tmp_exprs) {
                if (pLink == eventExpressionLink.OR && m_result.Count > 1) {
                    pEvt = new EVT_JMPF();
                    ((EVT_JMPF)pEvt).Jump = m_result[m_result.Count - 1].Id;
                    m_result.Insert(0, pEvt, false);
                }
                EncodeFlowCondition(tmp_expr.cond, pEvt);
            }
        }
        /// <summary>
        /// The first leaf at a level is prepended directly, pointing to the command after pEvt when
        /// one exists; every later leaf goes through AddLink with the level's link.
        /// </summary>
        void WorkOnSimpleExpressions(List<FlowExpression> pExpressions,
                                    eventExpressionLink pLink, FF7EventObject pEvt) {
            List<FlowExpression> tmp_exprs = pExpressions.FindAll(pMatch => pMatch.cond == null);
            foreach (FlowExpression tmp_expr in tmp_exprs) {
                // Example for AND with leaves a and b and no pEvt: a gives [if_a, next], then b
                // goes through AddLink and gives [if_b, if_a, next].
                if ((pEvt == null && m_result.Count == 1) ||
                     m_result.IndexOf(pEvt) == 0) {
                    FF7EventIF tmp_if = CreateIf(tmp_expr);
                    if (pEvt != null)
                        tmp_if.Jump = m_result[m_result.IndexOf(pEvt) + 1].Id;
                    m_result.Insert(0, tmp_if, false);
                } else {
                    AddLink(tmp_expr, m_result, pLink, pEvt);
                }
            }
        }
        /// <summary>
        /// This command needs a following command in CurrentScript; that seed stays last in the
        /// list and is the target of jumps aimed at the list's end.
        /// </summary>
        CEventList EncodeFlowCondition(FlowCondition pRoot) {
            m_result = new CEventList();
            m_result.Add(CurrentScript[CurrentScript.IndexOf(Id) + 1]);
            return EncodeFlowCondition(pRoot, null);
        }
        /// <summary>
        /// Because every helper prepends, the step that runs last ends up first. AND encodes groups
        /// before leaves so the leaf tests lead; OR encodes leaves first so the group jumps lead.
        /// XOR adds nothing.
        /// </summary>
        CEventList EncodeFlowCondition(FlowCondition pRoot, FF7EventObject pEvt) {
            switch (pRoot.link) {
                case eventExpressionLink.NONE:
                    WorkOnSimpleExpressions(pRoot.exprs, pRoot.link, pEvt);
                    break;
                case eventExpressionLink.AND:
                    WorkOnSubExpressions(pRoot.exprs, pRoot.link, pEvt);
                    WorkOnSimpleExpressions(pRoot.exprs, pRoot.link, pEvt);
                    break;
                case eventExpressionLink.OR:
                    WorkOnSimpleExpressions(pRoot.exprs, pRoot.link, pEvt);
                    WorkOnSubExpressions(pRoot.exprs, pRoot.link, pEvt);
                    break;
                case eventExpressionLink.XOR:
                    break;
            }
            return m_result;
        }
        internal override void EncodeData() {
        }
        /// <summary>
        /// Each leaf is decoded as word or byte by operand size, and as signed when its address is
        /// negative. Separators come from the parent's link, are skipped after the last expression,
        /// and a NONE link adds none.
        /// </summary>
        public static string ProcessToString(FlowCondition pCond) {
            string tmp_strres = "";
            foreach (FlowExpression tmp_expr in pCond.exprs) {
                if (tmp_expr.cond == null) {
                    tmp_strres += DecodeCondition(DecodeParamValue(tmp_expr.ope1,
                                                                   tmp_expr.ope1.IsWord() ? zlen.Z_WORD : zlen.Z_BYTE, tmp_expr.ope1.Address < 0),
                                                  DecodeParamValue(tmp_expr.ope2,
                                                                   tmp_expr.ope2.IsWord() ? zlen.Z_WORD : zlen.Z_BYTE, tmp_expr.ope2.Address < 0),
                                      tmp_expr.condLink);
                    if (pCond.exprs.IndexOf(tmp_expr) < pCond.exprs.Count - 1) {
                        switch (pCond.link) {
                            case eventExpressionLink.AND:
                                tmp_strres += " and ";
                                break;
                            case eventExpressionLink.OR:
                                tmp_strres += " or ";
                                break;
                            case eventExpressionLink.XOR:
                                tmp_strres += " xor ";
                                break;
                        }
                    }
                } else {
                    // We don't want a parenthesis around a condition that has only one expression...
                    if (pCond.link != tmp_expr.cond.link && tmp_expr.cond.link != eventExpressionLink.NONE)
                        tmp_strres += "(";
                    tmp_strres += ProcessToString(tmp_expr.cond);
                    if (pCond.link != tmp_expr.cond.link && tmp_expr.cond.link != eventExpressionLink.NONE)
                        tmp_strres += ")";
                    if (pCond.exprs.IndexOf(tmp_expr) < pCond.exprs.Count - 1) {
                        switch (pCond.link) {
                            case eventExpressionLink.AND:
                                tmp_strres += " and ";
                                break;
                            case eventExpressionLink.OR:
                                tmp_strres += " or ";
                                break;
                            case eventExpressionLink.XOR:
                                tmp_strres += " xor ";
                                break;
                        }
                    }
                }
            }
            return tmp_strres;
        }

        /// <summary>
        /// REPEAT_UNTIL uses the until template; every other flow type renders as if.
        /// </summary>
        public override string ToStringRuntime() {
            string tmp_tpl = "if( {0} )";
            if (EventType == eventFlowTypes.REPEAT_UNTIL)
                tmp_tpl = "until ( {0} )";
            return String.Format(tmp_tpl, ProcessToString(m_condition));
        }
    }

    /// <summary>
    /// Switch 0 means Interact is true and any other byte means false; the setter writes only 0 or
    /// 1.
    /// </summary>
    public class EVT_SOLID : FF7EventObject {
        public EVT_SOLID()
            : base(eventOpCodes.EVT_SOLID) {
        }

        public Boolean Interact {
            get { return Params["Switch"] == 0; }
            set { Params["Switch"] = value ? 0 : 1; }
        }

        internal override void DecodeData() {
            Params.Clear();
            Params.Add("Switch", Data[1]);
        }
        internal override void EncodeData() {
            Data = new Byte[Size];
            Data[0] = (Byte)OpCode;
            Data[1] = (Byte)Params["Switch"];
        }
    }

    /// <summary>
    /// Byte layout: opcode, bank, party, then the direction value as one unsigned byte.
    /// </summary>
    public class EVT_PGTDR : FF7EventObject {
        public EVT_PGTDR()
            : base(eventOpCodes.EVT_PGTDR) {
        }

        public PartyMember Member {
            get { return (PartyMember)Params["Party"]; }
            set { Params["Party"] = (UInt32)value; }
        }
        /// <summary>
        /// Each read builds a new StrVariables from Params, so changing the returned object leaves
        /// Params untouched; assign the property instead.
        /// </summary>
        public StrVariables Direction {
            get { return new StrVariables((eventBanks)Params["Bank"], Params["Value"]); }
            set { Params["Bank"] = (Int32)value.Bank;
                  Params["Value"] = (Int16)value.Address; }
        }

        internal override void DecodeData() {
            Params.Clear();
            Params.Add("Bank", Data[1]);
            Params.Add("Party", Data[2]);
            Params.Add("Value", DecodeOper(Data, 3, zlen.Z_BYTE, false));
        }
        internal override void EncodeData() {
            Data = new Byte[Size];
            List<Byte> data_list = new List<Byte>();
            data_list.Add((Byte)OpCode);
            data_list.Add((Byte)Direction.Bank);
            data_list.Add((Byte)Params["Party"]);
            data_list.AddRange(EncodeOper(Direction.Address,
                                          zlen.Z_BYTE, false));
            Data = data_list.ToArray();
        }
    }
    /// <summary>
    /// These classes only fix the opcode and reuse the word or byte operation layout of their base
    /// class.
    /// </summary>
    public class EVT_XOR2 : EVT_OPEW {
        public EVT_XOR2()
            : base(eventOpCodes.EVT_XOR2) {
        }
    }
    public class EVT_OR : EVT_OPEB {
        public EVT_OR()
            : base(eventOpCodes.EVT_OR) {
        }
    }
    public class EVT_DIV : EVT_OPEB {
        public EVT_DIV()
            : base(eventOpCodes.EVT_DIV) {
        }
    }
}
