/*
 * Holds one script as an ordered list of events and keeps three things in step with that order: a
 * parallel list of byte addresses, the Flags on each event naming the flow events that jump to it,
 * and the shared FF7EventObject.EventsAlone pool that receives events this list drops. RemoveAt,
 * Remove, Add, Insert, the indexer setter and Clear do that bookkeeping, so edits should go
 * through them rather than through the base List members. DecodeData and DecodeFlow turn raw
 * events into parameters and then into IF, ELSE, ELSE_IF and REPEAT_UNTIL structures. EncodeFlow
 * turns those back into plain jumps and short or long opcodes, and EncodeData rebuilds the bytes.
 */
using System;
using System.Collections.Generic;
using soldier.Events;

namespace soldier
{
    /// <summary>
    /// Several members are declared with new or repeat a base signature, so they hide rather than
    /// override the List members; a caller holding this object as a List&lt;FF7EventObject&gt;
    /// reaches the base versions and skips the address and Flags upkeep.
    /// </summary>
    public class CEventList : List<FF7EventObject>
    {
        /// <summary>
        /// Only a cache for the Length getter, which overwrites it on every read.
        /// </summary>
        private UInt32 m_length;
        /// <summary>
        /// This list and m_lstCalledBy are only stored and handed out through IsCalling and
        /// CalledBy; nothing in this class reads or fills them.
        /// </summary>
        private List<StrCall> m_lstIsCalling;
        private List<StrCall> m_lstCalledBy;
        /// <summary>
        /// Byte offset of each event, one entry per list position: entry i is entry i-1 plus the
        /// Size of event i-1, and the first is 0.
        /// </summary>
        private List<ushort> m_addresses;

        public CEventList()
        {
            m_length = 0;
            m_lstCalledBy = new List<StrCall>();
            m_lstIsCalling = new List<StrCall>();
            m_addresses = new List<ushort>();
        }

        /// <summary>
        /// Sums Size over all events on each read, so it does not depend on m_addresses; an empty
        /// list gives 0.
        /// </summary>
        public UInt32 Length
        {
            get
            {
                m_length = 0;
                foreach (FF7EventObject _ev in this)
                {
                    m_length += _ev.Size;
                }
                return m_length;
            }
        }

        public List<StrCall> IsCalling
        {
            get { return m_lstIsCalling; }
            set { m_lstIsCalling = value; }
        }

        public List<StrCall> CalledBy
        {
            get { return m_lstCalledBy; }
            set { m_lstCalledBy = value; }
        }

        /// <summary>
        /// Overloads the base Contains to match by event Id rather than by reference, using a
        /// linear scan.
        /// </summary>
        public bool Contains(long p_id)
        {
            if (IndexOf(p_id) < 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Returns the first event with this Id, or null when none matches.
        /// </summary>
        public FF7EventObject Get(long p_id)
        {
            return this.Find(delegate(FF7EventObject _obj) { return _obj.Id == p_id; });
        }

        /// <summary>
        /// Position of the first event with this Id, or -1; Id lookups here and in Get scan the
        /// list from the start.
        /// </summary>
        public int IndexOf(long p_id)
        {
            return this.FindIndex(delegate(FF7EventObject _obj) { return _obj.Id == p_id; });
        }

        /// <summary>
        /// Looks the Id up twice: once to throw FF7Exception when it is absent, once to index the
        /// parallel address list.
        /// </summary>
        public ushort AddressOf(long p_id)
        {
            if (this.IndexOf(p_id) == -1)
                throw new FF7Exception("Event not found!");

            return m_addresses[this.IndexOf(p_id)];
        }

        /// <summary>
        /// Calls DecodeData on each event in list order; in the event classes shown, that fills
        /// Params from Data.
        /// </summary>
        public void DecodeData()
        {
            for (int i = 0; i < this.Count; ++i)
            {
                this[i].DecodeData();
            }
        }

        /// <summary>
        /// Calls EncodeData on each event in list order; in the event classes shown, that rebuilds
        /// Data from OpCode and Params.
        /// </summary>
        public void EncodeData()
        {
            for (int i = 0; i < this.Count; ++i)
            {
                this[i].EncodeData();
            }
        }

        /// <summary>
        /// Runs three passes in a fixed order: drop redundant jumps, replace each FF7EventIF with
        /// an EVTFLOW_IF, then classify conditional events as else, else-if or loop tests. The
        /// third pass reads the event sitting just before each jump target, so it depends on the
        /// first two having already reshaped the list.
        /// </summary>
        public void DecodeFlow()
        {
            //Remove goto branches following each other
            {
                // Matches a jump that nothing targets (empty Flags) and that directly follows
                // another jump.
                List<FF7EventObject> lstJMP = FindAll(
                   delegate(FF7EventObject pMatch)
                   {
                       return pMatch.IsType(typeof(FF7EventJMP))
                           && IndexOf(pMatch) > 0 && pMatch.Flags.Count == 0
                           && this[IndexOf(pMatch) - 1].IsType(typeof(FF7EventJMP));
                   }
                    );
                // The match list is rebuilt after every removal, because each removal shifts
                // positions and can place another jump right after a jump; the removed jump has
                // its own target cleared.
                while (lstJMP.Count > 0)
                {
                    this.RemoveAt(this.IndexOf(lstJMP[0]), true, false);
                    lstJMP = FindAll(
                   delegate(FF7EventObject pMatch)
                   {
                       return pMatch.IsType(typeof(FF7EventJMP))
                           && IndexOf(pMatch) > 0 && pMatch.Flags.Count == 0
                           && this[IndexOf(pMatch) - 1].IsType(typeof(FF7EventJMP));
                   }
                    );
                }
            }


            //turning over the IF structure
            {
                // Collected up front so that replacing events below does not disturb the
                // enumeration.
                List<FF7EventObject> lstIF = FindAll(
                     delegate(FF7EventObject pMatch)
                     {
                         return pMatch.IsType(typeof(FF7EventIF));
                     }
                      );
                foreach (FF7EventIF _ev in lstIF)
                {
                    // The new flow IF carries a one-expression condition built from the old
                    // event's operands, condition and opcode, and keeps the same jump target.
                    EVTFLOW_IF _if = new EVTFLOW_IF();

                    //Prepare the condition
                    _if.Condition.exprs.Add(new FlowExpression(_ev.FirstValue, _ev.SecondValue, _ev.Condition) { opCode = _ev.OpCode });
                    _if.Condition.link = soldier.Events.eventExpressionLink.NONE;
                    _if.Jump = _ev.Jump;
                    _if.JumpToEnd = _ev.JumpToEnd;

                    // The indexer setter moves each jump aimed at the old IF onto the new one,
                    // clears the old IF's jump, registers the new one in its target's Flags,
                    // adjusts later addresses for the size change and parks the old event in
                    // EventsAlone.
                    this[this.IndexOf(_ev.Id)] = _if;

                    // When the IF is directly followed by a forward jump that nothing targets,
                    // further untargeted forward jumps after it are dropped, up to the IF's own
                    // target.
                    if (this[this.IndexOf(_if.Id) + 1].IsType(typeof(EVT_JMPF)) || this[this.IndexOf(_if.Id) + 1].IsType(typeof(EVT_JMPFL)))
                    {
                        if (this[this.IndexOf(_if.Id) + 1].Flags.Count == 0)
                        {
                            // The counter never advances because each removal pulls the next event
                            // into the same slot. If the IF's target is not in the list, IndexOf
                            // gives -1 and nothing is removed.
                            int _cptIFEVT = this.IndexOf(_if.Id) + 2;
                            while (_cptIFEVT <= this.IndexOf(_if.Jump) &&
                                ((this[_cptIFEVT].IsType(typeof(EVT_JMPF)) || this[_cptIFEVT].IsType(typeof(EVT_JMPFL))) && this[_cptIFEVT].Flags.Count == 0))
                            {
                                this.Remove(this[_cptIFEVT], true, false);
                            }
                        }
                    }
                }
            }   //end of: turning over the IF structure


            //Creation of the "equivalent" C structures
            List<FF7EventObject> _lstEvtBeingStudied = this.FindAll(
            delegate(FF7EventObject pMatch)
            {
                // Candidate tests: the flow IFs built above plus three other conditional event
                // types.
                return (pMatch.IsType(typeof(EVTFLOW_IF)) ||
                        pMatch.IsType(typeof(FF7EventIFKEY)) ||
                        pMatch.IsType(typeof(EVT_IFMEMBQ)) ||
                        pMatch.IsType(typeof(EVT_IFPRTYQ)));
            }
             );

            // Each round takes the last remaining candidate, so tests are handled from the end of
            // the script toward its start.
            while (_lstEvtBeingStudied.Count > 0)
            {
                FF7EventObjectFlow _evOrigin = (FF7EventObjectFlow)_lstEvtBeingStudied[_lstEvtBeingStudied.Count - 1];
                FF7EventObject _evtJMPDestination = null;
                FF7EventObject _evtPotentialJMPF = null;

                // The event right after the test; in the loop case below it supplies the test's
                // new target.
                FF7EventObject _nextEvt = this[this.IndexOf(_evOrigin.Id) + 1];

                // With a target, the candidate closing jump is the event just before that target;
                // with Jump 0, the last event of the script is used instead and there is no
                // destination.
                if (_evOrigin.Jump > 0)
                {
                    _evtPotentialJMPF = this[this.IndexOf((_evOrigin).Jump) - 1];
                    _evtJMPDestination = this.Get(_evOrigin.Jump);
                }
                else //Arbitrarily to 0x000: when there is no else
                {
                    _evtPotentialJMPF = this[this.Count - 1];   //That allows to test if there is an else after
                    _evtJMPDestination = null;      //Must not be seen as an else
                }


                // An EVT_JMPF in that position always marks an else; an EVT_JMPFL does so only
                // when there is no destination or when it jumps somewhere other than the test's
                // own target.
                if (_evtPotentialJMPF.OpCode == eventOpCodes.EVT_JMPF || (_evtPotentialJMPF.OpCode == eventOpCodes.EVT_JMPFL && (_evtJMPDestination == null || ((FF7EventJMP)_evtPotentialJMPF).Jump != _evtJMPDestination.Id)))
                {
                    _evtPotentialJMPF.EventType = eventFlowTypes.ELSE;   //So, it's an "else"
                }

                if (_evtPotentialJMPF.OpCode == eventOpCodes.EVT_JMPF || _evtPotentialJMPF.OpCode == eventOpCodes.EVT_JMPFL)
                {
                    FF7EventJMP _linkedJMPF = (FF7EventJMP)_evtPotentialJMPF;

                    // When the test does not jump to the end, the closing jump goes past the
                    // destination, and the destination is itself an IF, the closing jump is
                    // removed with its parents redirected, and the destination becomes an ELSE_IF.
                    if (!_evOrigin.JumpToEnd && _linkedJMPF.Jump != _evtJMPDestination.Id &&
                        _evtJMPDestination.EventType == eventFlowTypes.IF)
                    {
                        //We did it to find a while(...) or a do {...} while(...)
                        _evOrigin.CurrentScript.Remove(_evtPotentialJMPF, true, true);
                        _evOrigin.CurrentScript.Get(_evOrigin.Jump).EventType = eventFlowTypes.ELSE_IF;
                    }
                }

                // Loop shape: the test's target is a backward jump landing at or before the test,
                // and the closing jump just before it either runs to the end or lands on the event
                // right after that backward jump.
                if (_evtJMPDestination != null)
                {
                    if (_evtJMPDestination.OpCode == eventOpCodes.EVT_JMPB || _evtJMPDestination.OpCode == eventOpCodes.EVT_JMPBL)
                    {
                        if (IndexOf(((FF7EventObjectFlow)_evtJMPDestination).Jump) <= IndexOf(_evOrigin.Id))
                        {
                            if (_evtPotentialJMPF.OpCode == eventOpCodes.EVT_JMPF || _evtPotentialJMPF.OpCode == eventOpCodes.EVT_JMPFL)
                            {
                                //while case:
                                if (((FF7EventObjectFlow)_evtPotentialJMPF).JumpToEnd || IndexOf(((FF7EventObjectFlow)_evtPotentialJMPF).Jump) == IndexOf(_evOrigin.Jump) + 1)
                                {
                                    // The test becomes a REPEAT_UNTIL and moves to where the
                                    // backward jump lands. Removing it sends its parents to the
                                    // following event, and reinserting it with updateParents pulls
                                    // the parents of the event now after it onto the test.
                                    _evOrigin.EventType = eventFlowTypes.REPEAT_UNTIL;
                                    this.Remove(_evOrigin, false, true);
                                    this.Insert(IndexOf(((FF7EventObjectFlow)_evtJMPDestination).Jump), _evOrigin, true);

                                    // If the closing jump was the event straight after the test,
                                    // the test takes over that jump's target; otherwise it targets
                                    // the event that originally followed it.
                                    if (_evtPotentialJMPF == _nextEvt)
                                        _evOrigin.Jump = ((FF7EventObjectFlow)_nextEvt).Jump;
                                    else
                                        _evOrigin.Jump = _nextEvt.Id;   //if "until" is for an "if" structure

                                    // Both jumps are now represented by the loop test, so they are
                                    // removed and their own targets cleared.
                                    this.Remove(_evtPotentialJMPF, true, false);
                                    this.Remove(_evtJMPDestination, true, false);
                                }
                            }
                        }
                    }
                }

                // Removal is by reference and drops only this candidate, so the next round takes
                // the one before it.
                _lstEvtBeingStudied.Remove(_evOrigin);
            }
        }

        /// <summary>
        /// Turns the structures DecodeFlow builds back into plain events in five passes: ELSE marks
        /// become jumps, ELSE_IF becomes a jump plus an IF, REPEAT_UNTIL becomes a test plus
        /// forward and backward jumps, each flow IF is expanded into its encoded condition events,
        /// and short jumps are widened to long opcodes where the distance exceeds one byte.
        /// </summary>
        public void EncodeFlow()
        {
            //We don't want else! :p
            List<FF7EventObject> lstElse = this.FindAll(
                delegate(FF7EventObject pMatch)
                {
                    return pMatch.EventType == eventFlowTypes.ELSE;
                });
            // Each ELSE event is cast to FF7EventJMP here, so only jump events may carry that
            // mark.
            foreach (FF7EventJMP _evElse in lstElse)
                _evElse.EventType = eventFlowTypes.JMP;  //A simple jmp will be outputed then

            //But we want "else if"
            List<FF7EventObject> lstELSEIF = this.FindAll(
                delegate(FF7EventObject pMatch)
                {
                    return pMatch.EventType == eventFlowTypes.ELSE_IF;
                });
            // ELSE_IF events are handled from last to first in list order.
            lstELSEIF.Reverse();
            foreach (EVTFLOW_IF _evElseIf in lstELSEIF)
            {
                // The branch before jumps to the end of the chain, as the JMPF that ends this one's body does
                EVT_JMPF _jmpf = new EVT_JMPF();
                // The end of the else-if's body is the event before its target, or the last event
                // when it jumps to the end. If that event is a jump, the new EVT_JMPF copies its
                // target; otherwise it copies the else-if's own target.
                FF7EventObject _endOfBody = _evElseIf.JumpToEnd ? this[Count - 1] : this[IndexOf(_evElseIf.Jump) - 1];
                FF7EventObjectFlow _endOfChain = _endOfBody.IsType(typeof(FF7EventJMP)) ? (FF7EventObjectFlow)_endOfBody : _evElseIf;
                _jmpf.Jump = _endOfChain.Jump;
                _jmpf.JumpToEnd = _endOfChain.JumpToEnd;
                // Inserted without updateParents, so jumps that reached the else-if still land on
                // it, and only code falling through from the previous branch meets the new
                // EVT_JMPF.
                _evElseIf.CurrentScript.Insert(_evElseIf.CurrentScript.IndexOf(_evElseIf.Id), _jmpf);
                _evElseIf.EventType = eventFlowTypes.IF;
            }


            //We have to handle while-do and do-while cases
            List<FF7EventObject> lstRptUnt = this.FindAll(
                delegate(FF7EventObject pMatch)
                {
                    return pMatch.EventType == eventFlowTypes.REPEAT_UNTIL;
                });
            foreach (EVTFLOW_IF _evRepeatUntil in lstRptUnt)
            {
                // The test goes back to the end of the loop body, just before the loop's exit
                FF7EventObject _loopStart = this[this.IndexOf(_evRepeatUntil.Id) + 1];
                // Removal redirects jumps aimed at the test onto the loop start. The test is then
                // put back before its old target, or appended when that target is the end.
                this.Remove(_evRepeatUntil, false, true);
                if (_evRepeatUntil.JumpToEnd)
                    this.Add(_evRepeatUntil);
                else
                    this.Insert(this.IndexOf(_evRepeatUntil.Jump), _evRepeatUntil);

                // The event after the test's new position, or null when the test is now last.
                FF7EventObject _nextEvt = null;
                if (this.IndexOf(_evRepeatUntil.Id) < (this.Count - 1))
                    _nextEvt = this[this.IndexOf(_evRepeatUntil.Id) + 1];


                _evRepeatUntil.EventType = eventFlowTypes.IF;

                // A backward jump to the loop start goes right after the test, and a forward jump
                // to _nextEvt (or to the end) goes between them, giving the order: test, EVT_JMPF
                // out, EVT_JMPB back.
                EVT_JMPB _jmpToPutBefore = new EVT_JMPB();
                if (_nextEvt == null)
                    this.Add(_jmpToPutBefore);
                else
                    this.Insert(IndexOf(_nextEvt.Id), _jmpToPutBefore);

                _jmpToPutBefore.Jump = _loopStart.Id;

                EVT_JMPF _jmpToPutAfterwards = new EVT_JMPF();
                this.Insert(this.IndexOf(_jmpToPutBefore.Id), _jmpToPutAfterwards);
                if (_nextEvt == null)
                {
                    _jmpToPutAfterwards.JumpToEnd = true;
                }
                else
                {
                    _jmpToPutAfterwards.Jump = _nextEvt.Id;
                }
                _evRepeatUntil.Jump = _jmpToPutBefore.Id;    //That's so we don't fix the flags in the previous event since the jump is actually one the EVT_IFF
                // Any other id still listed in the test's Flags has its event pointed at the loop
                // start; the JMPB's own id is skipped whether it sits at position 0 or elsewhere.
                // The loop runs while the Flags hold an id other than the JMPB's, and not at all
                // when the loop start is the test itself.
                while (_jmpToPutBefore.Jump != _evRepeatUntil.Id &&
                    _evRepeatUntil.Flags.Count > (_evRepeatUntil.Flags.IndexOf(_jmpToPutBefore.Id) == -1 ? 0 : 1))
                    ((FF7EventObjectFlow)this.Get(_evRepeatUntil.Flags[_evRepeatUntil.Flags.IndexOf(_jmpToPutBefore.Id) == 0 ? 1 : 0])).Jump = _jmpToPutBefore.Jump;   //Fixes all the other dependancies
            }



            //We then parse conditional comparisons
            List<FF7EventObject> lstFlowsIf = FindAll(
               delegate(FF7EventObject pMatch)
               {
                   // Selection is by type, so every EVTFLOW_IF is expanded whatever its EventType.
                   return pMatch.IsType(typeof(EVTFLOW_IF));
               }
                );


            foreach (EVTFLOW_IF _ev in lstFlowsIf)
            {

                //We have to remove the current ev, but keey in memory the "in memory" events
                int _indFlowIf = IndexOf(_ev.Id);

                // EncodedCondition yields a separate event list. Its second-to-last element takes
                // the IF's place, elements 1 to Count-3 and then 0 go in front of it, and the last
                // element stays out of the script.
                CEventList _newLst = _ev.EncodedCondition;

                // Jumps that end at the end of the condition list are aimed at the IF's own target
                // instead.
                List<FF7EventObject> lstJMP = _newLst.FindAll(
                   delegate(FF7EventObject pMatch)
                   {
                       return pMatch.IsType(typeof(FF7EventObjectFlow)) &&
                           ((FF7EventObjectFlow)pMatch).JumpToEnd;
                   }
                    );
                //Correct the "end" associations
                foreach (FF7EventObjectFlow _ef in lstJMP)
                {
                    _ef.Jump = _ev.Jump;
                    _ef.JumpToEnd = _ev.JumpToEnd;
                }

                // The setter moves the IF's parents onto this event and parks the IF in
                // EventsAlone.
                this[_indFlowIf] = _newLst[_newLst.Count - 2];

                // Example with four condition events e0 to e3: the slot gets e2, e1 is inserted
                // before it, then e0 before that with updateParents, giving e0 e1 e2; e3 only has
                // CurrentScript set.
                for (int i = (_newLst.Count - 3); i > 0; --i)
                    Insert(_indFlowIf, _newLst[i]); //Insert all new events

                if (_newLst.Count > 2)
                {
                    Insert(_indFlowIf, _newLst[0], true);


                    // Parents of the last placed event that lie outside the inserted block are
                    // outside jumps that reached the IF, so they are pointed at e0. An id not
                    // found in the list also matches (IndexOf gives -1) and then throws.
                    // _lstParents is a copy, so retargeting does not disturb its iteration.
                    List<long> _indParentsToField = this[_indFlowIf + _newLst.Count - 2].Flags;
                    List<long> _lstParents = _indParentsToField.FindAll(
                        delegate(long pMatch)
                        {
                            return IndexOf(pMatch) < _indFlowIf || IndexOf(pMatch) > (_indFlowIf + _newLst.Count - 2);
                        });
                    while (_lstParents.Count > 0)
                    {
                        long _id = _lstParents[0];
                        if (!this.Contains(_id))
                        {
                            throw new FF7Exception("[RemoveAt] Illegal flag: this event is targeted by an unknown one!");
                        }

                        FF7EventObjectFlow _parentEVT = (FF7EventObjectFlow)Get(_id);
                        if (_parentEVT.Jump != this[(_indFlowIf + _newLst.Count - 2)].Id)
                        {
                            throw new FF7Exception("Wrong event?!");
                        }

                        _parentEVT.Jump = this[_indFlowIf].Id;
                        _lstParents.RemoveAt(0);
                    }

                }
                _newLst[_newLst.Count - 1].CurrentScript = this;
                //Now we have to decode all new events informations and remount all the data stream
                for (int i = 0; i < _newLst.Count; ++i)
                {
                    // EncodeData runs on every condition event, including the last one, which was
                    // not inserted.
                    _newLst[i].EncodeData();
                }
            }



            //We then parse long jumps
            List<FF7EventObject> lstFlows = FindAll(
               delegate(FF7EventObject pMatch)
               {
                   return pMatch.IsType(typeof(FF7EventObjectFlow));
               }
                );

            // Long opcodes only have their distance checked; short ones are widened when the
            // distance no longer fits in a byte.
            foreach (FF7EventObjectFlow _evFlow in lstFlows)
            {
                if (_evFlow.OpCode == eventOpCodes.EVT_JMPFL || _evFlow.OpCode == eventOpCodes.EVT_JMPBL ||
                    _evFlow.OpCode == eventOpCodes.EVT_IFUBL || _evFlow.OpCode == eventOpCodes.EVT_IFSWL ||
                        _evFlow.OpCode == eventOpCodes.EVT_IFUWL)
                {
                    ushort _jmpDist = _evFlow.CalculateJump(true);
                    if (_jmpDist > 0xffff)
                        throw new FF7Exception(String.Format("The jump is far too high for the event {0:X}", (byte)_evFlow.OpCode));
                    continue;
                }
                else
                {   //The event just described is for jump	optimization (trash elimination)

                    // Short form: a distance above 0xff needs the long variant of the same opcode,
                    // for example 0x120 turns an EVT_JMPF into an EVT_JMPFL.
                    ushort _jmpDist = _evFlow.CalculateJump(false);
                    if (_jmpDist > 0xff)
                    {
                        if (_jmpDist > 0xffff)
                            throw new FF7Exception(String.Format("The jump is far too high for the event {0:X}", (byte)_evFlow.OpCode));

                        FF7EventObjectFlow _newEvt;
                        // Only these five short opcodes have a long counterpart here; any other
                        // flow event with a far jump throws.
                        switch (_evFlow.OpCode)
                        {
                            case eventOpCodes.EVT_JMPF:
                                _newEvt = new EVT_JMPFL();
                                break;
                            case eventOpCodes.EVT_JMPB:
                                _newEvt = new EVT_JMPBL();
                                break;
                            case eventOpCodes.EVT_IFUB:
                                _newEvt = new EVT_IFUBL();
                                break;
                            case eventOpCodes.EVT_IFSW:
                                _newEvt = new EVT_IFSWL();
                                break;
                            case eventOpCodes.EVT_IFUW:
                                _newEvt = new EVT_IFUWL();
                                break;
                            default:
                                throw new FF7Exception(String.Format("The jump is too high for the event {0:X}", (byte)_evFlow.OpCode));
                        }
                        _newEvt.Params = _evFlow.Params;
                        _newEvt.Jump = _evFlow.Jump;
                        _newEvt.JumpToEnd = _evFlow.JumpToEnd;

                        // Replacing the event through the setter redirects its parents to the long
                        // event and shifts later addresses by the size difference.
                        this[IndexOf(_evFlow.Id)] = _newEvt;
                    }
                }
            }
        }

        /* Removes an event object without updating the current script
		 * If p_updateParents is true, then the event pObj is also removed from any flow object parent flags
		 * */
        public new void RemoveAt(int p_index, bool p_deleteJump, bool p_updateParents)
        {
            // Valid indexes are 0 to Count-1; anything else throws FF7Exception.
            if (p_index < 0 || p_index > Count - 1)
                throw new FF7Exception("Index out of range!");

            // Each parent must exist and must jump to this event. It is sent to the following
            // event, or to the end (Jump 0, JumpToEnd set) when this is the last one. The loop
            // runs while this event's Flags is non-empty and always reads entry 0.
            while (p_updateParents && this[p_index].Flags.Count > 0)
            {
                long _id = this[p_index].Flags[0];

                //We now update the flags
                if (!this.Contains(_id))
                {
                    throw new FF7Exception("[RemoveAt] Illegal flag: this event is targeted by an unknown one!");
                }

                FF7EventObjectFlow _parentEVT = (FF7EventObjectFlow)Get(_id);
                if (_parentEVT.Jump != this[p_index].Id)
                {
                    throw new FF7Exception("Wrong event?!");
                }

                _parentEVT.Jump = (p_index < (Count - 1) ? this[p_index + 1].Id : 0);
                _parentEVT.JumpToEnd = (p_index < (Count - 1) ? false : true);
            }

            //We try to remove the descendant
            if (p_deleteJump && this[p_index].HasJump)
            {
                // With p_deleteJump, a jump to a specific event has its target checked and then
                // cleared to 0; a jump to the end is left as it is.
                FF7EventObjectFlow _ffEvent = (FF7EventObjectFlow)this[p_index];

                if (!_ffEvent.JumpToEnd)
                {
                    if (!Contains(_ffEvent.Jump))
                    {
                        throw new FF7Exception("Illegal Jump value!");
                    }

                    _ffEvent.Jump = 0;
                }
            }

            // Addresses are adjusted before base.RemoveAt because this[p_index] must still be the
            // removed event to supply its Size. Example: addresses 0,3,8 with sizes 3,5,2;
            // removing index 1 leaves 0,8, then 8-5 gives 0,3.
            m_addresses.RemoveAt(p_index);
            for (int i = p_index; i < m_addresses.Count; ++i)
            {
                m_addresses[i] -= this[p_index].Size;
            }
            // An event owned by this list moves to the shared EventsAlone pool, unless this list
            // is that pool.
            if (this[p_index].CurrentScript == this && this != FF7EventObject.EventsAlone)
            {
                FF7EventObject.EventsAlone.Add(this[p_index]);
            }
            base.RemoveAt(p_index);
        }

        /* Removes an event object without updating the current script
		 * If p_updateParents is true, then the event pObj is also removed from any flow object parent flags
		 * */
        public void Remove(FF7EventObject p_obj, bool p_deleteJump, bool p_updateParents)
        {
            // Finds the position by Id; an unknown Id gives -1, which RemoveAt rejects by
            // throwing.
            this.RemoveAt(IndexOf(p_obj.Id), p_deleteJump, p_updateParents);
        }

        /* Removes an event object without updating the current script */
        public void Remove(FF7EventObject p_obj)
        {
            // Neither clears jumps nor redirects parents, so jumps aimed at the removed event keep
            // its Id.
            this.Remove(p_obj, false, false);
        }

        /* Adds the event object at the end of the script
		 * if p_updateDestinationJumps is true, then any event objects that flow to the script end (ie. p_obj) will be updated
		 * */
        public void Add(FF7EventObject p_obj, bool p_updateDestinationJumps)
        {
            // Ids must be unique within the list; a duplicate throws before anything changes.
            if (this.Contains(p_obj.Id)) //Do what you want, but id must not be the same!
            {
                throw new FF7Exception("This event already exists!");
            }

            // The object is taken over by this script and leaves EventsAlone if it was parked
            // there.
            p_obj.CurrentScript = this;
            base.Add(p_obj);

            if (this != FF7EventObject.EventsAlone && FF7EventObject.EventsAlone.Contains(p_obj))
            {
                FF7EventObject.EventsAlone.Remove(p_obj);
            }

            // With p_updateDestinationJumps, each flow event that jumped to the end now targets
            // p_obj by Id, including p_obj itself if it is such an event.
            if (p_updateDestinationJumps)
            {
                foreach (FF7EventObject _ev in this)
                {
                    FF7EventObjectFlow _ffEvent = _ev as FF7EventObjectFlow;
                    if (_ev.HasJump && _ffEvent != null && _ffEvent.JumpToEnd)
                    {
                        _ffEvent.Jump = p_obj.Id;
                        _ffEvent.JumpToEnd = false;     //We have to put it off, cos it was on....
                    }
                }
            }

            //And we update the address field
            ushort _lastAddress = 0;
            // The new address follows the previous event: its address plus its Size, read at
            // Count-2 because p_obj is already in the list. Example: addresses 0,3 with sizes 3,5
            // give 8; the first event added gets 0.
            if (m_addresses.Count > 0)
            {
                _lastAddress = m_addresses[m_addresses.Count - 1];
                _lastAddress += this[Count - 2].Size;
            }
            m_addresses.Add(_lastAddress);
        }

        /* Adds the event object at the end of the script */
        public void Add(FF7EventObject p_obj)
        {
            this.Add(p_obj, false);
        }

        /* Insert the event object at the specified position
		 * if p_updateParents is true, then any event objects that flow to the new object will be updated
		 * */
        public void Insert(int p_index, FF7EventObject p_obj, bool p_updateParents)
        {
            // Only existing positions 0 to Count-1 are accepted, so Insert cannot append; Add does
            // that.
            if (p_index < 0 || p_index > Count - 1)
                throw new FF7Exception("[FF7EventList:Insert] Index out of range!");

            if (this.Contains(p_obj.Id)) //Do what you want, but id must not be the same!
            {
                throw new FF7Exception("This event already exists!");
            }

            p_obj.CurrentScript = this;

            // If p_obj already jumps to an event in this list, that target records p_obj in its
            // Flags, at most once.
            if (p_obj.HasJump && Contains(((FF7EventObjectFlow)p_obj).Jump) &&
                !(Get(((FF7EventObjectFlow)p_obj).Jump)).Flags.Contains(p_obj.Id))
            {
                Get(((FF7EventObjectFlow)p_obj).Jump).Flags.Add(p_obj.Id);
            }

            base.Insert(p_index, p_obj);

            if (this != FF7EventObject.EventsAlone && FF7EventObject.EventsAlone.Contains(p_obj))
            {
                FF7EventObject.EventsAlone.Remove(p_obj);
            }

            // With p_updateParents, jumps aimed at the event that p_obj pushed forward are moved
            // onto p_obj, each checked to exist and to target that event.
            if (p_updateParents)
            {
                while (this[p_index + 1].Flags.Count > 0)
                {
                    long _id = this[p_index + 1].Flags[0];

                    //We now update the flags
                    if (!this.Contains(_id))
                    {
                        throw new FF7Exception("[RemoveAt] Illegal flag: this event is targeted by an unknown one!");
                    }

                    FF7EventObjectFlow _parentEVT = (FF7EventObjectFlow)Get(_id);
                    if (_parentEVT.Jump != this[p_index + 1].Id)
                    {
                        throw new FF7Exception("Wrong event?!");
                    }

                    _parentEVT.Jump = p_obj.Id;
                }
            }



            //We then update the addresses field
            ushort _addr = 0;
            // The new address is the previous event's address plus its Size (0 at the front), and
            // each later address grows by p_obj's Size. Example: addresses 0,3 with sizes 3,5;
            // inserting a size-2 event at index 1 gives 0,3,3 and then 0,3,5.
            if (p_index > 0)
            {
                _addr = m_addresses[p_index - 1];
                _addr += this[p_index - 1].Size;
            }

            m_addresses.Insert(p_index, _addr);

            for (int i = p_index + 1; i < this.Count; ++i)
            {
                m_addresses[i] += this[p_index].Size;
            }
        }

        /* Insert the event object at the specified position */
        public void Insert(int p_index, FF7EventObject p_obj)
        {
            this.Insert(p_index, p_obj, false);
        }

        /// <summary>
        /// Get returns the base element; set replaces an event while keeping jumps, Flags,
        /// addresses and EventsAlone in step.
        /// </summary>
        public new FF7EventObject this[int p_index]
        {
            get
            {
                return base[p_index];
            }
            set
            {
                if (p_index < 0 || p_index > Count - 1)
                {
                    throw new FF7Exception("Index out of range!");
                }

                // The new event's Id must not already be in the list, so an event cannot replace
                // itself or another event with the same Id.
                if (this.Contains(value.Id))
                {
                    throw new FF7Exception("Event <" + value + "> already exists in the script!");
                }

                // The replacement starts with empty Flags and takes over each parent of the old
                // event: each such jump is checked, pointed at the new event with JumpToEnd
                // cleared, and recorded in the new Flags.
                value.Flags = new List<long>();
                value.CurrentScript = this;

                while (this[p_index].Flags.Count > 0)
                {
                    long _id = this[p_index].Flags[0];

                    //We now update the flags
                    if (!this.Contains(_id))
                    {
                        throw new FF7Exception("Illegal flag: this event is targeted by an unknown one!");
                    }

                    FF7EventObjectFlow _parentEVT = (FF7EventObjectFlow)Get(_id);
                    if (_parentEVT.Jump != this[p_index].Id)
                    {
                        throw new FF7Exception("Wrong event?!");
                    }

                    _parentEVT.Jump = value.Id;
                    _parentEVT.JumpToEnd = false;
                    value.Flags.Add(_parentEVT.Id);
                }


                // The old event's own jump is cleared, and the new event's target, when it is in
                // this list, records the new event in its Flags.
                if (this[p_index].HasJump)
                {
                    ((FF7EventObjectFlow)this[p_index]).Jump = 0;
                }

                if (value.HasJump && Contains(((FF7EventObjectFlow)value).Jump) &&
                    !(Get(((FF7EventObjectFlow)value).Jump)).Flags.Contains(value.Id))
                {
                    Get(((FF7EventObjectFlow)value).Jump).Flags.Add(value.Id);
                }

                // Later addresses shift by the size difference, read while the slot still holds
                // the old event. Example: replacing a size-3 event with a size-5 one adds 2 to
                // each later address.
                for (int i = p_index + 1; i < Count; ++i)
                {
                    m_addresses[i] -= this[p_index].Size;
                    m_addresses[i] += value.Size;
                }

                // The old event is parked in EventsAlone if this list owned it; the new one is
                // taken out of the pool.
                if (base[p_index].CurrentScript == this && this != FF7EventObject.EventsAlone)
                {
                    FF7EventObject.EventsAlone.Add(base[p_index]);
                }

                base[p_index] = value;

                if (this != FF7EventObject.EventsAlone && FF7EventObject.EventsAlone.Contains(value))
                {
                    FF7EventObject.EventsAlone.Remove(value);
                }
            }
        }

        /// <summary>
        /// Owned events are parked in EventsAlone before the list and its addresses are emptied;
        /// their jumps and Flags are left untouched.
        /// </summary>
        public void Clear()
        {
            if (this != FF7EventObject.EventsAlone)
            {
                ForEach(
                   delegate(FF7EventObject pAction)
                   {
                       if (pAction.CurrentScript == this)
                       {
                           FF7EventObject.EventsAlone.Add(pAction);
                       }
                   }
                    );
            }
            base.Clear();
            m_addresses.Clear();
        }

        /* Add a collection without updating flags/jumps */
        public void AddRange(IEnumerable<FF7EventObject> p_collection)
        {
            // Each item goes through Add, so a duplicate Id throws, addresses accumulate and no
            // jump is retargeted.
            foreach (FF7EventObject _ev in p_collection)
            {
                this.Add(_ev);
            }
        }
    }
}
