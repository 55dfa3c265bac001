/*
 * Builds field files from byte scripts, loads them into a CFieldManager with or without flow
 * decoding, and checks round trips, decoded IF, ELSE and loop structures, jump offsets after edits
 * and the call cross-references between entities. Every test wraps its script with Scripts, which
 * adds a fixed calling script for a second entity, and gets the manager and the file path through
 * Load. ScriptBytes or a fresh manager reloads saved files without flow decoding, so the raw
 * opcodes and jump bytes are compared rather than rebuilt structures.
 */
using soldier;
using soldier.Events;
using Xunit;

namespace soldier.Tests
{
    public class FieldScriptTests
    {
        /// <summary>
        /// A window and a message, an IF, an IF/ELSE, an ELSE IF chain, a REPEAT UNTIL loop, a key test and a word IF on a byte bank.
        /// </summary>
        internal static readonly byte[] FLOW = {
            0x50, 0, 10, 0, 20, 0, 100, 0, 41, 0,   //  0 WINDOW
            0x40, 0, 0,                             // 10 MESSAGE
            0x14, 0x10, 3, 2, 0, 4,                 // 13 IF -> 22
            0x40, 0, 1,                             // 19
            0x14, 0x10, 3, 2, 1, 6,                 // 22 IF -> 33 (else)
            0x40, 0, 1,                             // 28
            0x10, 4,                                // 31 JMPF -> 36
            0x40, 0, 2,                             // 33 else
            0x14, 0x10, 3, 2, 2, 6,                 // 36 IF -> 47 (else if)
            0x40, 0, 0,                             // 42
            0x10, 15,                               // 45 JMPF -> 61
            0x14, 0x10, 3, 2, 3, 6,                 // 47 ELSE IF -> 58 (else)
            0x40, 0, 1,                             // 53
            0x10, 4,                                // 56 JMPF -> 61
            0x40, 0, 2,                             // 58 else
            0x40, 0, 0,                             // 61 loop body
            0x14, 0x10, 3, 2, 4, 3,                 // 64 UNTIL: IF -> 72
            0x10, 3,                                // 70 JMPF -> 74 (exit)
            0x12, 11,                               // 72 JMPB -> 61
            0x30, 0, 0x20, 4,                       // 74 IFKEY -> 81
            0x40, 0, 1,                             // 78
            0x18, 0x10, 3, 0, 5, 0, 0, 4,           // 81 IFUW -> 92
            0x40, 0, 0,                             // 89
            0x00, 0xFF };                           // 92 RET

        /// <summary>
        /// Two entities with one script each. The second entity's script is the caller that
        /// CallsAreListedBothWays expects to find aimed at entity 0, script 2.
        /// </summary>
        private static byte[][][] Scripts(byte[] p_script) =>
            new[] { new[] { p_script }, new[] { new byte[] { 0x01, 0, 0x22, 0x00, 0xFF } } };

        /// <summary>
        /// Three texts, so the message ids 0 to 2 used by FLOW all exist.
        /// </summary>
        private static readonly List<byte[]> TEXTS = FieldFiles.Texts("One", "Two", "Three");

        /// <summary>
        /// Returns the path as well, so a test can save over the same file and read it back. p_flow
        /// chooses whether flow structures are decoded.
        /// </summary>
        private static CFieldManager Load(byte[] p_data, bool p_flow, out string p_path)
        {
            p_path = FieldFiles.Write(p_data);
            var l_field = new CFieldManager();
            l_field.LoadFromFile(p_path, p_flow);
            return l_field;
        }

        /// <summary>
        /// Both decoding modes must give back the exact file bytes when nothing is edited.
        /// SaveScriptInFile with no argument overwrites the loaded path.
        /// </summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void SavingAnUnchangedScriptGivesTheSameBytes(bool p_flow)
        {
            // The empty second argument means no extra data blocks after the texts.
            byte[] l_data = FieldFiles.Build(TEXTS, new byte[0][], Scripts(FLOW));
            CFieldManager l_field = Load(l_data, p_flow, out string l_path);

            l_field.SaveScriptInFile();

            Assert.Equal(l_data, FieldFiles.Unpack(l_path));
        }

        [Fact]
        public void FlowDecodingBuildsTheStructures()
        {
            CEventList l_script = Load(FieldFiles.Build(TEXTS, new byte[0][], Scripts(FLOW)), true, out _).Entities[0].Scripts[0];

            // Index 2 is the IF at offset 13, after the WINDOW and the MESSAGE.
            Assert.IsType<EVTFLOW_IF>(l_script[2]);
            Assert.Contains(l_script, e => e.EventType == eventFlowTypes.ELSE);
            Assert.Contains(l_script, e => e.EventType == eventFlowTypes.ELSE_IF);
            FF7EventObject l_until = l_script.Find(e => e.EventType == eventFlowTypes.REPEAT_UNTIL);
            Assert.Contains("until (", l_until.ToString());
            // The loop's backward jump is taken into the REPEAT_UNTIL event, so no JMPB event is
            // left.
            Assert.DoesNotContain(l_script, e => e.OpCode == eventOpCodes.EVT_JMPB);
            // Events with parameters must not print as a bare ": EVT_" name. For events without
            // parameters, the appended "()" keeps the pattern from matching.
            foreach (FF7EventObject l_evt in l_script)
                Assert.DoesNotMatch(@": EVT_\w+$", l_evt.ToString() + (l_evt.Params.Count > 0 ? "" : "()"));
        }

        [Fact]
        public void AnEventInsertedInAnIfBodyIsSavedAndTheIfJumpsPastIt()
        {
            CFieldManager l_field = Load(FieldFiles.Build(TEXTS, new byte[0][], Scripts(FLOW)), true, out string l_path);
            FF7EventObject l_msg = CFieldManager.CreateEvent(eventOpCodes.EVT_MESSAGE);
            l_msg.Params["IdWindow"] = 0;
            l_msg.Params["IdMessage"] = 2;
            // Index 3 is the first event in the IF's body, so the new message lands at offset 19.
            l_field.Entities[0].Scripts[0].Insert(3, l_msg, true);

            l_field.SaveScriptInFile();

            byte[] l_script = ScriptBytes(l_path);
            var l_expected = new List<byte>(FLOW);
            l_expected.InsertRange(19, new byte[] { 0x40, 0, 2 });
            // The IF's jump byte at 18 grows from 4 to 7 to skip the three added bytes.
            l_expected[18] = 7;
            // 25 bytes cover the unchanged prefix, the new message and the original body message.
            Assert.Equal(l_expected.Take(25), l_script.Take(25));
        }

        [Fact]
        public void AnAndConditionIsEncodedAsTwoIfs()
        {
            CEventList l_script = Load(FieldFiles.Build(TEXTS, new byte[0][], Scripts(FLOW)), true, out _).Entities[0].Scripts[0];
            var l_if = (EVTFLOW_IF)l_script[2];
            l_if.Condition.link = eventExpressionLink.AND;
            l_if.Condition.exprs.Add(new FlowExpression(new StrVariables(eventBanks.GBYTE1, 5), new StrVariables(eventBanks.FIELD, 7), eventConditions.EQUAL));

            // EncodeFlow rewrites the events' Data from the flow structures, which the assertion
            // reads without a save.
            l_script.EncodeFlow();

            var l_expected = new List<byte>(FLOW);
            // The expected bytes put an IF comparing 5 with 7 at offset 13, ahead of the original
            // test. Its jump byte at 18 plus 10 lands on 28, where the shifted body ends. The
            // original IF, now at 19, still lands there with its 4 (24 + 4), so a failure of
            // either test skips the body.
            l_expected.InsertRange(13, new byte[] { 0x14, 0x10, 5, 7, 0, 10 });
            Assert.Equal(l_expected.Take(28), l_script.SelectMany(e => e.Data).Take(28));
        }

        [Theory]
        [InlineData(4)]     // to the RET
        [InlineData(6)]     // to the end of the script
        public void AnIfBodyPast255BytesBecomesTheLongIf(byte p_jump)
        {
            // The IF's jump byte sits at 5. So 5 + 4 = 9 reaches the RET, and 5 + 6 = 11 is one
            // past the last byte.
            var l_body = new List<byte> { 0x14, 0x10, 3, 2, 0, p_jump, 0x40, 0, 1, 0x00, 0xFF };
            CFieldManager l_field = Load(FieldFiles.Build(TEXTS, new byte[0][], Scripts(l_body.ToArray())), false, out string l_path);
            CEventList l_list = l_field.Entities[0].Scripts[0];
            // Ninety 3-byte messages make the body 273 bytes, too long for a one-byte jump.
            for (int i = 0; i < 90; i++)
            {
                FF7EventObject l_msg = CFieldManager.CreateEvent(eventOpCodes.EVT_MESSAGE);
                l_msg.Params["IdWindow"] = 0;
                l_msg.Params["IdMessage"] = 1;
                l_list.Insert(1, l_msg, true);
            }

            l_field.SaveScriptInFile();

            var l_reload = new CFieldManager();
            l_reload.LoadFromFile(l_path, false);
            CEventList l_script = l_reload.Entities[0].Scripts[0];
            // Reloaded without flow decoding, the first event must be the long IF opcode.
            Assert.Equal(eventOpCodes.EVT_IFUBL, l_script[0].OpCode);
            var l_if = (FF7EventObjectFlow)l_script[0];
            Assert.Equal(p_jump == 6, l_if.JumpToEnd);
            // Jump holds the Id of the target event. Index 92 is the RET, after the IF, the 90 new
            // messages and the original message. A jump to the end has no target event, so Jump is
            // 0 and JumpToEnd is set.
            Assert.Equal(p_jump == 6 ? 0 : l_script[92].Id, l_if.Jump);
        }

        [Fact]
        public void CallsAreListedBothWays()
        {
            CFieldManager l_field = Load(FieldFiles.Build(TEXTS, new byte[0][], Scripts(FLOW)), false, out _);

            // Loading without flow decoding still fills IsCalling on the caller and CalledBy on
            // the callee.
            StrCall l_call = Assert.Single(l_field.Entities[1].Scripts[0].IsCalling);
            Assert.Equal(0, l_call.entity);
            Assert.Equal(2, l_call.script);
            StrCall l_by = Assert.Single(l_field.Entities[0].Scripts[2].CalledBy);
            Assert.Equal(1, l_by.entity);
        }

        /// <summary>
        /// Reads the script bytes as saved, without flow decoding.
        /// </summary>
        private static byte[] ScriptBytes(string p_path)
        {
            var l_field = new CFieldManager();
            l_field.LoadFromFile(p_path, false);
            return l_field.Entities[0].ScriptData[0].ToArray();
        }
    }
}
