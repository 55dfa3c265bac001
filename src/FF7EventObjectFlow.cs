/*
 * Base for flow events that hold their jump target as an event Id rather than a byte distance.
 * SearchTargetEvent turns a decoded distance into a target Id, and CalculateJump turns the Id back
 * into a distance; both measure with the current script's addresses. Targets record the flow
 * events that point at them in their Flags. A short jump whose distance exceeds 255 is replaced in
 * the script by its long-form event.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace soldier
{
    public abstract class FF7EventObjectFlow : FF7EventObject
    {
        #region Attributes

        private long _jump;
        /// <summary>
        /// Set when a jump lands exactly at the end of the script, where there is no event to hold
        /// as a target.
        /// </summary>
        private bool _jmpEndScript;

        /// <summary>
        /// JUMP EVENT ID. 0 MEANS NO JUMP.
        /// </summary>
        public long Jump
        {
            get { return _jump; }
            set
            {
                // Removes this Id from the old target's Flags before _jump changes, keeping each
                // target's Flags in step with the events that point at it.
                if (CurrentScript != null && CurrentScript.Contains(_jump))
                    CurrentScript.Get(_jump).Flags.Remove(Id);
                _jump = value;
                // Assigning a target clears JumpToEnd, so code that needs both values must set
                // Jump first and JumpToEnd after it.
                _jmpEndScript = false;
                Params["Jump"] = _jump;
                ToStringRuntime();
                if (CurrentScript != null && CurrentScript.Contains(_jump) && !CurrentScript.Get(_jump).Flags.Contains(Id))
                    CurrentScript.Get(_jump).Flags.Add(Id);
            }
        }

        public bool JumpToEnd
        {
            get { return _jmpEndScript; }
            set { _jmpEndScript = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Object's constructor.
        /// </summary>
        /// <param name="pOpCode">OpCode</param>
        protected FF7EventObjectFlow(eventOpCodes pOpCode)
            : base(pOpCode)
        {
            _jump = 0;
            _jmpEndScript = false;
        }

        protected void SearchTargetEvent(ushort pJmp, bool pBack)
        {
            if (CurrentScript == null)
                throw new FF7Exception("No current script");

            ushort currentPos = CurrentScript.AddressOf(Id);
            // A forward jump that lands exactly at the script's length has no event to point at,
            // so it is stored as Jump 0 with JumpToEnd set.
            if (!pBack && currentPos + pJmp == CurrentScript.Length)
            {
                Params.Add("Jump", 0);
                _jump = 0;
                _jmpEndScript = true;
                return;
            }

            if (pBack)
            {
                int i = CurrentScript.IndexOf(this);
                // Steps back ten events at a time until a candidate's address is at or before the
                // target, clamping at index 0, then scans ten events upward. With this event at
                // 200 and pJmp 30, the match is the event at 170.
                while (CurrentScript.AddressOf(CurrentScript[i].Id) + pJmp > currentPos)
                {
                    i -= 10;
                    if (i < 0)
                    {
                        i = 0;
                        break;
                    }
                }
                for (int j = i; j < i + 10; j++)
                {
                    FF7EventObject e = CurrentScript[j];
                    if (CurrentScript.AddressOf(e.Id) + pJmp == currentPos)
                    {
                        _jump = e.Id;
                        Params.Add("Jump", e.Id);
                        if (!e.Flags.Contains(Id))
                            e.Flags.Add(Id);
                        return;
                    }
                }
            }
            else
            {
                int i = CurrentScript.IndexOf(this);
                // Mirrors the backward search: it steps ahead ten at a time until it reaches or
                // passes the target address, clamps at the last index, then scans ten events back.
                while (CurrentScript.AddressOf(CurrentScript[i].Id) < currentPos + pJmp)
                {
                    i += 10;
                    if (i > CurrentScript.Count - 1)
                    {
                        i = CurrentScript.Count - 1;
                        break;
                    }
                }
                for (int j = i; j > i - 10; j--)
                {
                    FF7EventObject e = CurrentScript[j];
                    if (CurrentScript.AddressOf(e.Id) == currentPos + pJmp)
                    {
                        _jump = e.Id;
                        Params.Add("Jump", e.Id);
                        if (!e.Flags.Contains(Id))
                            e.Flags.Add(Id);
                        return;
                    }
                }
            }
            // Reached when no event in the scanned window starts exactly at the computed address.
            throw new FF7Exception("Target event not found for " + this);
        }

        public ushort CalculateJump(bool pLong)
        {
            if (CurrentScript == null)
                throw new FF7Exception("No current script");

            ushort currentPos = CurrentScript.AddressOf(Id);
            // Jump 0 means no target, so an error is raised only for a nonzero Id that is missing
            // from the script.
            int iNext = CurrentScript.IndexOf(Jump);
            if (iNext < 0 && Jump > 0)
                throw new FF7Exception("Target not found for event " + Id);
            // Opcodes that are not matched below keep this 0, which EncodeData treats as nothing
            // to write.
            ushort jmp = 0;
            if (_jmpEndScript)
            {
                // With no target event, the distance is measured to the script's length, minus the
                // same per-opcode constant used for a normal target.
                if (OpCode == eventOpCodes.EVT_JMPF || OpCode == eventOpCodes.EVT_JMPFL)
                    jmp = (ushort)(CurrentScript.Length - currentPos - 1);
                if (OpCode == eventOpCodes.EVT_IFUB || OpCode == eventOpCodes.EVT_IFUBL)
                    jmp = (ushort)(CurrentScript.Length - currentPos - 5);
                if (OpCode == eventOpCodes.EVT_IFSW || OpCode == eventOpCodes.EVT_IFSWL)
                    jmp = (ushort)(CurrentScript.Length - currentPos - 7);
                if (OpCode == eventOpCodes.EVT_IFUW || OpCode == eventOpCodes.EVT_IFUWL)
                    jmp = (ushort)(CurrentScript.Length - currentPos - 7);
                if (OpCode == eventOpCodes.EVT_IFKEY || OpCode == eventOpCodes.EVT_IFKEYON || OpCode == eventOpCodes.EVT_IFKEYOFF)
                    jmp = (ushort)(CurrentScript.Length - currentPos - 3);
                if (OpCode == eventOpCodes.EVT_IFMEMBQ || OpCode == eventOpCodes.EVT_IFPRTYQ)
                    jmp = (ushort)(CurrentScript.Length - currentPos - 2);
            }
            else
            {
                ushort jumpPos = CurrentScript.AddressOf(Jump);
                if (OpCode == eventOpCodes.EVT_JMPF || OpCode == eventOpCodes.EVT_JMPFL)
                    jmp = (ushort)(jumpPos - currentPos - 1);
                if (OpCode == eventOpCodes.EVT_JMPB || OpCode == eventOpCodes.EVT_JMPBL)
                    jmp = (ushort)(currentPos - jumpPos);
                if (OpCode == eventOpCodes.EVT_IFUB || OpCode == eventOpCodes.EVT_IFUBL)
                    jmp = (ushort)(jumpPos - currentPos - 5);
                if (OpCode == eventOpCodes.EVT_IFSW || OpCode == eventOpCodes.EVT_IFSWL)
                    jmp = (ushort)(jumpPos - currentPos - 7);
                if (OpCode == eventOpCodes.EVT_IFUW || OpCode == eventOpCodes.EVT_IFUWL)
                    jmp = (ushort)(jumpPos - currentPos - 7);
                if (OpCode == eventOpCodes.EVT_IFKEY || OpCode == eventOpCodes.EVT_IFKEYON || OpCode == eventOpCodes.EVT_IFKEYOFF)
                    jmp = (ushort)(jumpPos - currentPos - 3);
                if (OpCode == eventOpCodes.EVT_IFMEMBQ || OpCode == eventOpCodes.EVT_IFPRTYQ)
                    jmp = (ushort)(jumpPos - currentPos - 2);
            }

            // A short-form event with a real target whose distance needs more than one byte is
            // replaced by its long-form counterpart at the same place.
            if ((Jump > 0 || _jmpEndScript) && !pLong && jmp > 255)
            {
                if (jmp > 65535)
                    throw new FF7Exception(String.Format("The jump is far too high for the event {0:X}", (byte)OpCode));
                FF7EventObjectFlow eventLong;
                switch (OpCode)
                {
                    case eventOpCodes.EVT_JMPF: eventLong = new Events.EVT_JMPFL(); break;
                    case eventOpCodes.EVT_JMPB: eventLong = new Events.EVT_JMPBL(); break;
                    case eventOpCodes.EVT_IFUB: eventLong = new Events.EVT_IFUBL(); break;
                    case eventOpCodes.EVT_IFSW: eventLong = new Events.EVT_IFSWL(); break;
                    case eventOpCodes.EVT_IFUW: eventLong = new Events.EVT_IFUWL(); break;
                    default: throw new FF7Exception(String.Format("No long-jump event could be found for the event {0:X}", (byte)OpCode));
                }
                int i = CurrentScript.IndexOf(Id);
                // Inserting first puts eventLong in the script, so the Jump setter below can find
                // the target and add eventLong's Id to its Flags.
                CurrentScript.Insert(i, eventLong, true);
                // Shares this event's Params object, so the Jump setter's write to "Jump" goes
                // into the same entries.
                eventLong.Params = Params;
                eventLong.Jump = Jump;
                // Set after Jump, because the Jump setter clears JumpToEnd.
                eventLong.JumpToEnd = JumpToEnd;
                CurrentScript.Remove(this, true, false);
                // Events before the replacement are encoded again, since the swap can shift
                // addresses that their distances depend on.
                for (int j = 0; j < i; j++)
                    eventLong.CurrentScript[j].EncodeData();
                eventLong.EncodeData();
                // Returning 0 makes the replaced event's EncodeData write no distance; the
                // encoding that counts is the one on eventLong.
                return 0;
            }
            else
                return jmp;
        }

        #endregion
    }
}
