/*
 * Checks CKernelManager, CWindowManager and CMenuManager on files written to fresh temporary
 * folders. Kernel sections are read, written back with repeated text stored as references, and
 * read again. Size limits and failed loads must raise FF7Exception. The window font is changed and
 * saved. Menu texts are read and written at offsets chosen by the file name. SaveAndReload reads
 * the private section bytes by reflection, so the encoding itself is checked, not only the decoded
 * strings.
 */
using System.Text;
using soldier;
using Xunit;

namespace soldier.Tests
{
    public class KernelTests
    {
        private static readonly CResourceManager RES = new CResourceManager(eAsciiTableData.KERNEL, eAsciiTableRegion.PAL);

        /// <summary>
        /// Latin1 maps each character of the encoded string to one byte, so the kernel bytes pass
        /// through unchanged.
        /// </summary>
        private static byte[] Text(string p_text) => Encoding.Latin1.GetBytes(RES.EncodeString(p_text));

        private static string Write(byte[] p_data, string p_name)
        {
            // A new folder per call lets each file keep a fixed name such as KERNEL.BIN. The menu
            // tests need this, since LoadFile is given the name.
            string l_path = Path.Combine(Path.GetTempPath(), "soldier-" + Guid.NewGuid().ToString("N"), p_name);
            Directory.CreateDirectory(Path.GetDirectoryName(l_path));
            File.WriteAllBytes(l_path, p_data);
            return l_path;
        }

        private static CKernelManager Kernel(out string p_path)
        {
            // These three texts come back as the command descriptions.
            p_path = Write(PackedFiles.Kernel(Text("Attack"), Text("Magic"), Text("Item")), "KERNEL.BIN");
            var l_kernel = new CKernelManager();
            l_kernel.LoadKernel(p_path);
            return l_kernel;
        }

        private static CKernelManager SaveAndReload(CKernelManager p_kernel, string p_path, out List<byte[]> p_sections)
        {
            p_kernel.SaveFileAs(p_path + ".new");
            var l_reload = new CKernelManager();
            l_reload.LoadKernel(p_path + ".new");
            // m_sections is private. Reflection gives the raw bytes of each saved section, indexed
            // by eKernelSections.
            p_sections = (List<byte[]>)typeof(CKernelManager).GetField("m_sections", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(l_reload);
            return l_reload;
        }

        [Fact]
        public void SectionsAreReadAndWrittenBackWithReferences()
        {
            CKernelManager l_kernel = Kernel(out string l_path);
            Assert.Equal(new[] { "Attack", "Magic", "Item" }, l_kernel.GetSection(eKernelSections.CommandDescr));
            // The later descriptions repeat earlier text, so the saved section must contain the
            // reference byte 0xF9.
            var l_descr = new List<string> { "", "Strikes the enemy with a weapon", "Strikes the enemy with a spell", "Strikes the enemy with a weapon and a spell" };
            var l_battle = new List<string> { "{COLOR1}Cloud{COLOR2} strikes", "{COLOR1}Cloud{COLOR2} strikes again{COLOR3}", "Done{COLOR4}" };

            l_kernel.SetSection(l_descr, eKernelSections.CommandDescr);
            l_kernel.SetSection(l_battle, eKernelSections.BattleText);
            CKernelManager l_reload = SaveAndReload(l_kernel, l_path, out List<byte[]> l_sections);
            Assert.Contains((byte)0xF9, l_sections[(int)eKernelSections.CommandDescr]);
            Assert.Equal(l_descr, l_reload.GetSection(eKernelSections.CommandDescr));
            Assert.Equal(l_battle, l_reload.GetSection(eKernelSections.BattleText));
            // Reading the same section twice must give the same list.
            Assert.Equal(l_battle, l_reload.GetSection(eKernelSections.BattleText));
        }

        [Fact]
        public void BattleTextReferencesEndingInColourPaddingKeepTheRest()
        {
            CKernelManager l_kernel = Kernel(out string l_path);
            // Pairs of texts share a start that ends at a colour tag and differ after it, and both
            // must come back whole.
            var l_battle = new List<string> { "The enemy is {COLOR1}strong", "The enemy is {COLOR1}weak", "Last one", "Go{COLOR2}up", "Go{COLOR2}down" };

            l_kernel.SetSection(l_battle, eKernelSections.BattleText);
            CKernelManager l_reload = SaveAndReload(l_kernel, l_path, out List<byte[]> l_sections);
            Assert.Contains((byte)0xF9, l_sections[(int)eKernelSections.BattleText]);
            Assert.Equal(l_battle, l_reload.GetSection(eKernelSections.BattleText));
            Assert.Equal(l_battle, l_reload.GetSection(eKernelSections.BattleText));
        }

        [Fact]
        public void SizeLimitAndLoadErrors()
        {
            // Reading a section before any load throws.
            Assert.Throws<FF7Exception>(() => new CKernelManager().GetSection(eKernelSections.ItemName));
            CKernelManager l_kernel = Kernel(out string l_path);
            // a failed load leaves nothing to save, and creates no file
            Assert.Throws<FF7Exception>(() => l_kernel.LoadKernel(l_path + ".missing"));
            Assert.Throws<FF7Exception>(() => l_kernel.SaveFile());
            Assert.False(File.Exists(l_path + ".missing"));
            l_kernel.LoadKernel(l_path);
            var l_random = new Random(5);
            // 300 descriptions of 90 characters, 27000 in all, exceed the kernel's size limit.
            l_kernel.SetSection(Enumerable.Range(0, 300).Select(i => new string(Enumerable.Range(0, 90).Select(c => (char)('a' + l_random.Next(26))).ToArray())).ToList(), eKernelSections.ItemDescr);

            // The save over the limit throws, and SizeSections still reports the excess.
            Assert.Throws<FF7Exception>(() => l_kernel.SaveFileAs(l_path));
            Assert.True(l_kernel.SizeSections > l_kernel.MaxSize);
        }

        [Fact]
        public void TheFontIsChangedAndSaved()
        {
            Assert.Throws<FF7Exception>(() => new CWindowManager().SaveFile());
            string l_path = Write(PackedFiles.Window(), "WINDOW.BIN");
            var l_window = new CWindowManager();
            l_window.Load(l_path);

            StrFont l_font = l_window.GetFont();
            // The font's palette has 12 entries.
            Assert.Equal(12, l_font.clut.Length);
            l_font.picData[2] = 0xAB;
            l_window.SetFont(l_font);
            l_window.SaveFile();

            var l_reload = new CWindowManager();
            l_reload.Load(l_path);
            Assert.Equal(0xAB, l_reload.GetFont().picData[2]);
            // The saved window file reads back as 3 sections.
            Assert.Equal(3, l_reload.Sections.Count);
            // a failed load leaves nothing to save, and creates no file
            Assert.Throws<FF7Exception>(() => l_reload.Load(l_path + ".missing"));
            Assert.Throws<FF7Exception>(() => l_reload.SaveFile());
            Assert.False(File.Exists(l_path + ".missing"));
        }

        /// <summary>
        /// A 16-bit start offset sits at p_first and a 16-bit end offset at p_end, with texts in
        /// slots of p_slot bytes. For CNFGMENU.MNU, the offsets 100 and 100 + 2 * 68 = 236 frame
        /// two slots: "Speed" at 100 and "Sound" at 168.
        /// </summary>
        [Theory]
        [InlineData("CNFGMENU.MNU", 512, 2804, 68)]
        [InlineData("LIMTMENU.MNU", 2300, 1328, 40)]
        public void MenuTextsAreReadAndWritten(string p_name, int p_first, int p_end, int p_slot)
        {
            var l_data = new byte[3000];
            BitConverter.GetBytes((ushort)100).CopyTo(l_data, p_first);
            BitConverter.GetBytes((ushort)(100 + 2 * p_slot)).CopyTo(l_data, p_end);
            Text("Speed").CopyTo(l_data, 100);
            Text("Sound").CopyTo(l_data, 100 + p_slot);
            string l_path = Write(l_data, p_name);
            var l_menu = new CMenuManager();
            Assert.Equal(new[] { "Speed", "Sound" }, l_menu.LoadFile(p_name, File.ReadAllBytes(l_path)));

            l_menu.SaveFile(new List<string> { "Fast", "Music" }, l_path);

            Assert.Equal(new[] { "Fast", "Music" }, new CMenuManager().LoadFile(p_name, File.ReadAllBytes(l_path)));
            // A text exactly as long as a slot does not fit, so the save throws.
            Assert.Throws<FF7Exception>(() => l_menu.SaveFile(new List<string> { new string('x', p_slot) }, l_path));
            // A menu name the manager does not know throws.
            Assert.Throws<FF7Exception>(() => l_menu.LoadFile("OTHER.MNU", l_data));
        }
    }
}
