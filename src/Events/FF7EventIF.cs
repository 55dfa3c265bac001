/*
 * Conditional-jump events. FF7EventIF holds the shared layout: two operands, each a bank plus an
 * address, compared by a condition byte, followed by a one- or two-byte jump distance. DecodeData
 * reads the nibble-packed banks, the operands at byte or word width, the condition and the
 * distance, then resolves the target through SearchTargetEvent; EncodeData writes the same fields
 * back, taking the distance from CalculateJump. EncodeFlow turns WHILE, REPEAT_UNTIL and ELSE_IF
 * flow types into a plain IF plus EVT_JMPB/EVT_JMPF events inserted into CurrentScript. The
 * concrete classes only choose the operand width and the jump length, and EVT_IFPRTYQ is a
 * separate character-based jump.
 */
using soldier;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace soldier.Events
{
    public abstract class FF7EventIF : FF7EventObjectFlow
    {
        protected FF7EventIF(eventOpCodes pOpCode, ushort pSize) : base(pOpCode)
        {
            // Each event built through this constructor starts as a plain IF; EncodeFlow turns
            // WHILE, REPEAT_UNTIL and ELSE_IF back into IF after rewriting the script.
            EventType = eventFlowTypes.IF;
        }
        public StrVariables FirstValue
        {
            get
            {
                return new StrVariables((eventBanks)Params["FirstBank"], Params["FirstValue"]);
            }
            set
            {
                Params["FirstBank"] = (long)value.Bank;
                Params["FirstValue"] = value.Address;
            }
        }
        public StrVariables SecondValue
        {
            get
            {
                return new StrVariables((eventBanks)Params["SecondBank"], Params["SecondValue"]);
            }
            set
            {
                Params["SecondBank"] = (long)value.Bank;
                Params["SecondValue"] = value.Address;
            }
        }
        public eventConditions Condition
        {
            get
            {
                return (eventConditions)Params["Condition"];
            }
            set
            {
                Params["Condition"] = (long)value;
            }
        }
        /// <summary>
        /// Finds the display template in CResourceManager.EventTable whose hex "code" attribute
        /// equals this opcode, then replaces {Condition} with the comparison built from the two
        /// already-rendered operands.
        /// </summary>
        protected String DataToString(String pFirst, String pSecond)
        {
            String lDisplay;
            XmlElement lEvent = CResourceManager.EventTable.Find(delegate (XmlElement pMatch)
            {
                // The code attribute is parsed as base 16, so "14" matches opcode 0x14; a non-hex
                // value makes Convert throw a FormatException.
                return pMatch.HasAttribute("code") && pMatch.HasAttribute("display") && (Convert.ToUInt16(pMatch.Attributes["code"].Value, 16) == (int)OpCode);
            });
            lDisplay = lEvent.Attributes["display"].Value;
            lDisplay = lDisplay.Replace("{Condition}", DecodeCondition(pFirst, pSecond, Condition));
            return lDisplay;
        }
        /// <summary>
        /// Byte width: banks at 1, first value at 2, second at 3, condition at 4, jump at 5 (and 6
        /// when long). Word width: values at 2 to 3 and 4 to 5, condition at 6, jump at 7 (and 8).
        /// </summary>
        internal void DecodeData(zlen pSize, bool pSign, bool pLong)
        {
            Params.Clear();
            Params.Add("FirstBank", (long)(Data[1] >> 4));
            Params.Add("SecondBank", (long)(Data[1] & 15));
            ushort lSecondOffset = 0;
            switch (pSize)
            {
                case zlen.Z_BYTE:
                    lSecondOffset = 3;
                    break;
                case zlen.Z_WORD:
                    lSecondOffset = 4;
                    break;
                default:
                    throw new FF7Exception(eErrorCodes.ILLEGAL_SIZE, "Illegal size!");
            }
            // The first operand is always decoded unsigned; only the second follows pSign.
            Params.Add("FirstValue", DecodeOper(Data, 2, pSize, false));
            Params.Add("SecondValue", DecodeOper(Data, lSecondOffset, pSize, pSign));
            switch (pSize)
            {
                case zlen.Z_BYTE:
                    Params.Add("Condition", (long)Data[4]);
                    break;
                case zlen.Z_WORD:
                    Params.Add("Condition", (long)Data[6]);
                    break;
                default:
                    throw new FF7Exception(eErrorCodes.ILLEGAL_SIZE, "Illegal size!");
            }
            // The offset of the jump byte is added to the stored distance before the search. For
            // EVT_IFUB with Data[5] = 0x10, the value is 16 + 5 = 21; for EVT_IFUBL with Data[6] =
            // 0x01 as well, it is 21 + 256 = 277.
            ushort SearchJump = 0;
            switch (pSize)
            {
                case zlen.Z_BYTE:
                    SearchJump = Data[5];
                    SearchJump += 5;
                    if (pLong)
                    {
                        SearchJump += (ushort)(Data[6] * 256);
                    }
                    break;
                case zlen.Z_WORD:
                    SearchJump = Data[7];
                    SearchJump += 7;
                    if (pLong)
                    {
                        SearchJump += (ushort)(Data[8] * 256);
                    }
                    break;
                default:
                    throw new FF7Exception(eErrorCodes.ILLEGAL_SIZE, "Illegal size!");
            }
            SearchTargetEvent(SearchJump, false);
        }
        /// <summary>
        /// Rebuilds Data in the same order that DecodeData reads it, so the width and long flags
        /// must match the ones used to decode.
        /// </summary>
        internal void EncodeData(zlen pSize, bool pSign, bool pLong)
        {
            Data = new byte[Size];
            List<byte> lDatas = new List<byte>();
            lDatas.Add((byte)OpCode);
            // The first bank goes into the high nibble now; the second bank is added to this same
            // byte once the first operand is appended.
            lDatas.Add((byte)((byte)(FirstValue.Bank) << 4));
            lDatas.AddRange(EncodeOper(FirstValue.Address, pSize, false));
            // First bank 1 and second bank 2 give 0x10 + 2 = 0x12.
            lDatas[1] += (byte)SecondValue.Bank;
            lDatas.AddRange(EncodeOper(SecondValue.Address, pSize, pSign));
            lDatas.Add((byte)Condition);
            // The low byte is always written; the high byte is written only for long forms, so a
            // short form keeps just lJump & 255.
            ushort lJump = CalculateJump(pLong);
            lDatas.Add((byte)(lJump & 255));
            if (pLong)
            {
                lDatas.Add((byte)(lJump >> 8));
            }
            Data = lDatas.ToArray();
        }
        internal override void DecodeFlow()
        {
            FF7EventObject lPrevJump = null;
            FF7EventObject lLastJump = null;
            FF7EventObject lPrevEvent = null;
            // Index 0 has no event before it, so lPrevEvent stays null for the first event.
            if (CurrentScript.IndexOf(Id) > 0)
            {
                lPrevEvent = CurrentScript[CurrentScript.IndexOf(Id) - 1];
            }
            FF7EventObject lNextEvent = CurrentScript[CurrentScript.IndexOf(Id) + 1];
            // A Jump of 0 selects the script's final event instead of the event just before the
            // target.
            if (Jump > 0)
            {
                lLastJump = CurrentScript[CurrentScript.IndexOf(Jump) - 1];
                lPrevJump = CurrentScript.Get(Jump);
            }
            else
            {
                lLastJump = CurrentScript[CurrentScript.Count - 1];
                lPrevJump = null;
            }
            if (lLastJump.OpCode == eventOpCodes.EVT_JMPFL)
            {
                ulong lLastId = (ulong)(lPrevJump?.Id ?? 0);
                ulong lLoopId = (ulong)((FF7EventObjectFlow)lLastJump).Jump;
            }
        }
        /// <summary>
        /// Finds the events around this IF and its target, then uses them to expand structured flow
        /// types into plain jumps inserted into CurrentScript.
        /// </summary>
        internal override void EncodeFlow()
        {
            FF7EventObject lPrevJump = null;
            FF7EventObject lLastJump = null;
            FF7EventObject lPrevEvent = null;
            FF7EventObject lNextEvent = null;
            // Forward case: lPrevEvent and lNextEvent surround this IF, lLastJump is the event
            // before the target (or the last event when Jump is 0), and lPrevJump is the target
            // itself.
            if (CurrentScript.IndexOf(Jump) > CurrentScript.IndexOf(Id))
            {
                if (CurrentScript.IndexOf(Id) > 0)
                {
                    lPrevEvent = CurrentScript[CurrentScript.IndexOf(Id) - 1];
                }
                lNextEvent = CurrentScript[CurrentScript.IndexOf(Id) + 1];
                if (Jump > 0)
                {
                    lLastJump = CurrentScript[CurrentScript.IndexOf(Jump) - 1];
                }
                else
                {
                    lLastJump = CurrentScript[CurrentScript.Count - 1];
                }
                // A target that is the very next event means the body is empty, so there is no
                // next event or last body event to use.
                if (CurrentScript.Get(Jump) == lNextEvent)
                {
                    lNextEvent = null;
                    lLastJump = null;
                }
                lPrevJump = CurrentScript.Get(Jump);
            }
            else
            {
                // Backward case: lPrevEvent is the event before the target, lNextEvent is the
                // target, lLastJump is the event before this IF, and lPrevJump is the one after
                // it.
                if (CurrentScript.IndexOf(Jump) > 0)
                {
                    lPrevEvent = CurrentScript[CurrentScript.IndexOf(Jump) - 1];
                }
                lNextEvent = CurrentScript.Get(Jump);
                if (CurrentScript.IndexOf(Id) > 0)
                {
                    lLastJump = CurrentScript[CurrentScript.IndexOf(Id) - 1];
                }
                if (CurrentScript.IndexOf(Id) < (CurrentScript.Count - 1))
                {
                    lPrevJump = CurrentScript[CurrentScript.IndexOf(Id) + 1];
                }
            }
            switch (EventType)
            {
                // Inserts an EVT_JMPB just before the target that jumps back to this IF. The end
                // of the body then loops to the test, and the IF's own jump lands after that JMPB.
                case eventFlowTypes.WHILE:
                    EVT_JMPB lNewBJump = new EVT_JMPB();
                    lNewBJump.Jump = Id;
                    CurrentScript.Insert(CurrentScript.IndexOf(Jump), lNewBJump, false);
                    EventType = eventFlowTypes.IF;
                    break;
                // Result: the IF jumps to a new EVT_JMPB that jumps back to lNextEvent, while
                // falling through from the IF reaches a new EVT_JMPF that goes on to lPrevJump, or
                // to the end when there is none.
                case eventFlowTypes.REPEAT_UNTIL:
                    EventType = eventFlowTypes.IF;
                    EVT_JMPB lBJump = new EVT_JMPB();
                    if (lPrevJump == null)
                    {
                        CurrentScript.Add(lBJump, false);
                    }
                    else
                    {
                        CurrentScript.Insert(CurrentScript.IndexOf(lPrevJump.Id), lBJump, false);
                    }
                    lBJump.Jump = lNextEvent.Id;
                    EVT_JMPF lJump = new EVT_JMPF();
                    // The EVT_JMPF is placed by lBJump's Id, so lBJump has to be added to the
                    // script first.
                    CurrentScript.Insert(CurrentScript.IndexOf(lBJump.Id), lJump, false);
                    if (lPrevJump == null)
                    {
                        lJump.JumpToEnd = true;
                    }
                    else
                    {
                        lJump.Jump = lPrevJump.Id;
                    }
                    Jump = lBJump.Id;
                    break;
                // Places an EVT_JMPF directly before this IF, so code flowing down from the branch
                // above jumps past the test to the same target.
                case eventFlowTypes.ELSE_IF:
                    EVT_JMPF lFJmpElse = new EVT_JMPF();
                    lFJmpElse.Jump = Jump;
                    // When the event before the target is an ELSE, the new jump reuses that ELSE's
                    // destination or end-of-script flag instead.
                    if (lLastJump != null && lLastJump.EventType == eventFlowTypes.ELSE)
                    {
                        lFJmpElse.Jump = ((FF7EventObjectFlow)lLastJump).Jump;
                        lFJmpElse.JumpToEnd = ((FF7EventObjectFlow)lLastJump).JumpToEnd;
                    }
                    CurrentScript.Insert(CurrentScript.IndexOf(Id), lFJmpElse, false);
                    EventType = eventFlowTypes.IF;
                    break;
                default:
                    break;
            }
        }
        internal override void OnRemove()
        {
        }
    }
    /// <summary>
    /// Word-width operands, unsigned second operand, two-byte jump: 1 opcode + 1 banks + 2 + 2
    /// operands + 1 condition + 2 jump = 9 bytes.
    /// </summary>
    public class EVT_IFUWL : FF7EventIF
    {
        public EVT_IFUWL() : base(eventOpCodes.EVT_IFUWL, 9)
        {
        }
        internal override void DecodeData()
        {
            DecodeData(zlen.Z_WORD, false, true);
        }
        internal override void EncodeData()
        {
            EncodeData(zlen.Z_WORD, false, true);
        }
        /// <summary>
        /// Renders both operands at word width and unsigned, then fills the display template
        /// through DataToString.
        /// </summary>
        public override String ToStringRuntime()
        {
            return DataToString(DecodeParamValue(FirstValue, zlen.Z_WORD, false), DecodeParamValue(SecondValue, zlen.Z_WORD, false));
        }
        /// <summary>
        /// Static delegate that gives the same text as ToStringRuntime for the event passed to it.
        /// </summary>
        public static DataToStringFunc DataToStringPrototype = delegate (EVT_IFUWL pEvent)
        {
            return pEvent.DataToString(DecodeParamValue(pEvent.FirstValue, zlen.Z_WORD, false), DecodeParamValue(pEvent.SecondValue, zlen.Z_WORD, false));
        };
        public delegate String DataToStringFunc(EVT_IFUWL pEvent);
    }
    /// <summary>
    /// Byte-width operands with a one-byte jump: 1 + 1 + 1 + 1 + 1 + 1 = 6 bytes.
    /// </summary>
    public class EVT_IFUB : FF7EventIF
    {
        public EVT_IFUB() : base(eventOpCodes.EVT_IFUB, 6)
        {
        }
        internal override void DecodeData()
        {
            DecodeData(zlen.Z_BYTE, false, false);
        }
        internal override void EncodeData()
        {
            EncodeData(zlen.Z_BYTE, false, false);
        }
        public override String ToStringRuntime()
        {
            return DataToString(DecodeParamValue(FirstValue, zlen.Z_BYTE, false), DecodeParamValue(SecondValue, zlen.Z_BYTE, false));
        }
        public static DataToStringFunc DataToStringPrototype = delegate (EVT_IFUB pEvent)
        {
            return pEvent.DataToString(DecodeParamValue(pEvent.FirstValue, zlen.Z_BYTE, false), DecodeParamValue(pEvent.SecondValue, zlen.Z_BYTE, false));
        };
        public delegate String DataToStringFunc(EVT_IFUB pEvent);
    }
    /// <summary>
    /// Byte-width operands with a two-byte jump: 7 bytes.
    /// </summary>
    public class EVT_IFUBL : FF7EventIF
    {
        public EVT_IFUBL() : base(eventOpCodes.EVT_IFUBL, 7)
        {
        }
        internal override void DecodeData()
        {
            DecodeData(zlen.Z_BYTE, false, true);
        }
        internal override void EncodeData()
        {
            EncodeData(zlen.Z_BYTE, false, true);
        }
        public override String ToStringRuntime()
        {
            return DataToString(DecodeParamValue(FirstValue, zlen.Z_BYTE, false), DecodeParamValue(SecondValue, zlen.Z_BYTE, false));
        }
    }
    /// <summary>
    /// Word-width operands with a one-byte jump: 8 bytes.
    /// </summary>
    public class EVT_IFUW : FF7EventIF
    {
        public EVT_IFUW() : base(eventOpCodes.EVT_IFUW, 8)
        {
        }
        internal override void DecodeData()
        {
            DecodeData(zlen.Z_WORD, false, false);
        }
        internal override void EncodeData()
        {
            EncodeData(zlen.Z_WORD, false, false);
        }
        public override String ToStringRuntime()
        {
            return DataToString(DecodeParamValue(FirstValue, zlen.Z_WORD, false), DecodeParamValue(SecondValue, zlen.Z_WORD, false));
        }
    }
    /// <summary>
    /// Conditional jump keyed on one character byte at offset 1, followed by a one-byte jump
    /// distance at offset 2.
    /// </summary>
    public class EVT_IFPRTYQ : FF7EventObjectFlow
    {
        public EVT_IFPRTYQ() : base(eventOpCodes.EVT_IFPRTYQ)
        {
            EventType = eventFlowTypes.IF;
        }
        public PartyCharacter CharacterID
        {
            get
            {
                return (PartyCharacter)Params["Character"];
            }
            set
            {
                Params["Character"] = (long)value;
            }
        }
        internal override void DecodeData()
        {
            Params.Clear();
            Params.Add("Character", (long)Data[1]);
            // The jump byte's own offset 2 is added, so a stored 5 resolves to 7.
            ushort SearchJump = Data[2];
            SearchJump += 2;
            SearchTargetEvent(SearchJump, false);
        }
        internal override void EncodeData()
        {
            Data = new byte[Size];
            Data[0] = (byte)OpCode;
            Data[1] = (byte)CharacterID;
            // Only the low byte of the distance is written; when CalculateJump returns 0, byte 2
            // keeps the 0 from the fresh array.
            ushort lJump = CalculateJump(false);
            if (lJump > 0)
            {
                Data[2] = (byte)(lJump & 255);
            }
        }
    }
}
