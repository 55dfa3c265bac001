/*
 * Checks that CFieldManager reads entities, events and message texts from a built field file and
 * writes it back byte for byte when unchanged. It also checks that later sections move when a text
 * grows, windows are resized to their texts, texts too large for a window are reported, and bad
 * input is refused. Each test writes its own file, and most reload the saved result in a fresh
 * manager, so only what reached the file is compared.
 */
using soldier;
using soldier.Events;
using Xunit;

namespace soldier.Tests
{
    public class FieldTextTests
    {
        private static readonly string[] TEXTS = { "Hello {CLOUD}\nbye", "Yes", "End" };

        /// <summary>
        /// Either two small blocks or none, passed in Build's second slot, so saves are checked
        /// with and without data after the texts.
        /// </summary>
        private static List<byte[]> Akao(bool p_with) =>
            p_with ? new List<byte[]> { new byte[] { 0x41, 0x4B, 0x41, 0x4F, 1, 2, 3, 4 }, new byte[] { 0x41, 0x4B, 0x41, 0x4F, 5, 6, 7, 8 } } : new List<byte[]>();

        [Fact]
        public void LoadGivesEntitiesEventsAndTexts()
        {
            string l_path = FieldFiles.Write(FieldFiles.Build(FieldFiles.Texts(TEXTS), new byte[0][]));
            var l_field = new CFieldManager();
            l_field.LoadFromFile(l_path, false);

            // Entity names keep their trailing null character.
            Assert.Equal(new[] { "ENTITY0\0", "ENTITY1\0" }, l_field.Entities.Select(e => e.Name));
            CEventList l_script = l_field.Entities[0].Scripts[0];
            Assert.IsType<EVT_WINDOW>(l_script[0]);
            Assert.IsType<EVT_MESSAGE>(l_script[1]);
            Assert.IsType<EVT_RET>(l_script[2]);
            Assert.Equal(eventOpCodes.EVT_ASK, l_field.Entities[0].Scripts[1][0].OpCode);
            // With no scripts given, Build yields this layout: a window, message and return, then
            // a question, then an empty script, and a message in the second entity.
            Assert.Empty(l_field.Entities[0].Scripts[2]);
            Assert.Equal(eventOpCodes.EVT_MESSAGE, l_field.Entities[1].Scripts[0][0].OpCode);
            Assert.Equal(TEXTS, l_field.GetMessages());
            // GetMessagesFromDat reads the texts straight from the path, without a prior load.
            Assert.Equal(TEXTS, new CFieldManager().GetMessagesFromDat(l_path));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void SaveWithoutChangeGivesTheSameBytes(bool p_akao)
        {
            byte[] l_data = FieldFiles.Build(FieldFiles.Texts(TEXTS), Akao(p_akao).ToArray());
            string l_path = FieldFiles.Write(l_data);
            var l_field = new CFieldManager();
            l_field.LoadFromFile(l_path, false);

            // Written to a new path, so the comparison does not depend on the source file being
            // rewritten in place.
            l_field.SaveScriptInFile(l_path + ".new");

            Assert.Equal(l_data, FieldFiles.Unpack(l_path + ".new"));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ALongerTextMovesTheLaterSections(bool p_akao)
        {
            string[] l_texts = { TEXTS[0] + " and a much longer end", TEXTS[1], TEXTS[2] };
            byte[] l_before = FieldFiles.Build(FieldFiles.Texts(TEXTS), Akao(p_akao).ToArray());
            // The expected bytes are a fresh build with the longer text. Every later section must
            // therefore move, and its offset must be rewritten exactly as a build would write it.
            byte[] l_expected = FieldFiles.Build(FieldFiles.Texts(l_texts), Akao(p_akao).ToArray());
            string l_path = FieldFiles.Write(l_before);
            var l_field = new CFieldManager();
            l_field.LoadFromFile(l_path, false);

            l_field.SetMessages(l_texts.ToList());
            l_field.SaveScriptInFile();

            Assert.Equal(l_expected, FieldFiles.Unpack(l_path));
            var l_reload = new CFieldManager();
            l_reload.LoadFromFile(l_path, false);
            Assert.Equal(l_texts, l_reload.GetMessages());
            // The question refers to messages by id, so its text must survive the shift unchanged.
            Assert.Equal(l_field.Entities[0].Scripts[1].ToString(), l_reload.Entities[0].Scripts[1].ToString());
        }

        [Fact]
        public void SetMessagesResizesTheWindows()
        {
            string l_path = FieldFiles.Write(FieldFiles.Build(FieldFiles.Texts(TEXTS), new byte[0][]));
            var l_field = new CFieldManager();
            l_field.LoadFromFile(l_path, false);

            l_field.SetMessages(new List<string> { "ab\ncd\nef", "Yes", "End" }, true, true);
            l_field.SaveScriptInFile();

            var l_reload = new CFieldManager();
            l_reload.LoadFromFile(l_path, false);
            var l_window = (EVT_WINDOW)l_reload.Entities[0].Scripts[0][0];
            // Three lines of two characters give a height of 3 * 16 + 9 = 57 and a width of 11 + 2
            // * 8 + 5 = 32.
            Assert.Equal(3 * 16 + 9, l_window.Params["Height"]);
            Assert.Equal(11 + 2 * 8 + 5, l_window.Params["Width"]);
            // the MESSAGE of the second entity had no window: one is added before it, and sized
            var l_added = l_reload.Entities[1].Scripts[0][0];
            Assert.Equal(eventOpCodes.EVT_WINDOW, l_added.OpCode);
            Assert.Equal(11 + 3 * 8 + 5, l_added.Params["Width"]);
        }

        [Fact]
        public void IdentifyTooBigWindowsCountsEveryText()
        {
            var l_field = new CFieldManager();
            l_field.LoadFromFile(FieldFiles.Write(FieldFiles.Build(FieldFiles.Texts(TEXTS), new byte[0][])), false);
            string l_wide = new string('W', 40);

            // Only the 40-character text overflows; the short and the empty ones pass.
            List<string> l_report = l_field.IdentifyTooBigWindows(new List<string> { "short", "", l_wide });

            Assert.Single(l_report);
            // The message index is printed with three digits.
            Assert.Contains("Message 002 is too large", l_report[0]);
            Assert.Empty(l_field.IdentifyTooBigWindows(new List<string> { "{BARRET} hi" }));
            // A name token is measured with the name that was set, so a 38-character Barret name
            // pushes the same text over.
            l_field.SetFieldSizeName(dialsCharactersID.Barret, new string('B', 38));
            Assert.Single(l_field.IdentifyTooBigWindows(new List<string> { "{BARRET} hi" }));
        }

        [Fact]
        public void ErrorsBeforeALoadAndOnAFileThatIsNotLzss()
        {
            Assert.Throws<FF7Exception>(() => new CFieldManager().GetMessages());
            string l_path = FieldFiles.Write(new byte[0]);
            // The file is overwritten directly with bytes the loader must refuse with the NOT_LZSS
            // code.
            File.WriteAllBytes(l_path, new byte[] { 0xFF, 0xFF, 0, 0, 1, 2, 3 });
            var l_ex = Assert.Throws<FF7Exception>(() => new CFieldManager().LoadFromFile(l_path, false));
            Assert.Equal(eErrorCodes.NOT_LZSS, l_ex.ErrorCode);
        }
    }
}
