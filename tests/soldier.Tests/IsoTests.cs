/*
 * Builds a small disc image with IsoImage and checks that the managers load files from it, extract
 * them byte for byte and save changes back. A file that still fits stays in its sectors, while a
 * grown one moves to the free run. Each table that names a moved file, in its archive, the boot
 * file or YAMADA.BIN, must follow it. Image makes a fresh image per test. Record and Unpacked read
 * directory records and gzip archives straight from the image bytes, so the checks do not rely on
 * the code under test to read its own output.
 */
using System.Text;
using soldier;
using Xunit;

namespace soldier.Tests
{
    public class IsoTests
    {
        private static readonly string[] TEXTS = { "Hello {CLOUD}\nbye", "Yes", "End" };

        private static IsoImage Image(out string p_path)
        {
            // The PAL kernel table encodes the kernel text and the menu text the tests read back.
            var l_kernelRes = new CResourceManager(eAsciiTableData.KERNEL, eAsciiTableRegion.PAL);
            var l_iso = new IsoImage(
                FieldFiles.Pack(FieldFiles.Build(FieldFiles.Texts(TEXTS), new byte[0][])),
                FieldFiles.Pack(ModelFiles.Bsx(false)),
                PackedFiles.Kernel(Encoding.Latin1.GetBytes(l_kernelRes.EncodeString("Potion"))),
                PackedFiles.Window(),
                PackedFiles.ConfigMenu(Encoding.Latin1.GetBytes(l_kernelRes.EncodeString("Speed"))));
            p_path = l_iso.Write();
            return l_iso;
        }

        /// <summary>The directory record (sector, size) of a file, read again from the image.</summary>
        private static (uint, uint) Record(string p_image, string p_name)
        {
            // Encoding.ASCII turns each byte into one character, so a string index is a byte
            // offset. The record starts 33 bytes before the name, with the little-endian sector at
            // +2 and size at +10. The first match in the image is used.
            byte[] l_image = File.ReadAllBytes(p_image);
            int l_pos = Encoding.ASCII.GetString(l_image).IndexOf(p_name + ";1") - 33;
            return (BitConverter.ToUInt32(l_image, l_pos + 2), BitConverter.ToUInt32(l_image, l_pos + 10));
        }

        private static byte[] Unpacked(string p_image, string p_name)
        {
            (uint l_sector, uint l_size) = Record(p_image, p_name);
            byte[] l_bin = IsoImage.Read(p_image, (int)l_sector, (int)l_size);
            var l_out = new MemoryStream();
            // An archive begins with its 4-byte length and four zero bytes, so the gzip stream
            // starts at 8.
            new ICSharpCode.SharpZipLib.GZip.GZipInputStream(new MemoryStream(l_bin, 8, l_bin.Length - 8)).CopyTo(l_out);
            return l_out.ToArray();
        }

        private static string LongText(int p_length)
        {
            // A fixed seed makes every call with the same length return the same text, so a test
            // can rebuild it to compare.
            var l_random = new Random(3);
            return new string(Enumerable.Range(0, p_length).Select(i => (char)('a' + l_random.Next(26))).ToArray());
        }

        private static string ExtractDat(string p_image)
        {
            new CFieldManager().ExtractFromISO(p_image, "TEST.DAT", p_image + ".DAT");
            return p_image + ".DAT";
        }

        [Fact]
        public void LoadAndExtractFromTheImage()
        {
            IsoImage l_iso = Image(out string l_image);
            var l_field = new CFieldManager();

            l_field.LoadFromISO(l_image, "TEST.DAT", false);

            Assert.Equal(TEXTS, l_field.GetMessages());
            Assert.Equal(new[] { "ENTITY0\0", "ENTITY1\0" }, l_field.Entities.Select(e => e.Name));
            Assert.Single(l_field.Models);
            string l_out = l_image + ".DAT";
            l_field.ExtractFromISO(l_image, "TEST.DAT", l_out);
            // Extraction must return the packed bytes as stored in the image.
            Assert.Equal(l_iso.Files["TEST.DAT"], File.ReadAllBytes(l_out));
            // A name with no directory record throws.
            Assert.Throws<FF7Exception>(() => new CFieldManager().LoadFromISO(l_image, "NOPE.DAT", false));
        }

        [Fact]
        public void AChangedTextThatFitsStaysInPlace()
        {
            IsoImage l_iso = Image(out string l_image);
            byte[] l_fieldBin = Unpacked(l_image, "FIELD.BIN");
            var l_field = new CFieldManager();
            l_field.LoadFromISO(l_image, "TEST.DAT", false);

            // The file stays within its sectors, so only the size in FIELD.BIN's table may change.
            l_field.SetMessages(new List<string> { "Changed", "Yes", "End" });
            l_field.SaveInISO_ScriptOnly();

            var l_reload = new CFieldManager();
            l_reload.LoadFromISO(l_image, "TEST.DAT", false);
            Assert.Equal("Changed", l_reload.GetMessages()[0]);
            (uint l_sector, uint l_size) = Record(l_image, "TEST.DAT");
            Assert.Equal((uint)l_iso.Sectors["TEST.DAT"], l_sector);
            byte[] l_after = Unpacked(l_image, "FIELD.BIN");
            // 197212 holds the size half of the TEST.DAT pair whose sector is at 197208. Patching
            // the old copy with the new size must give the new FIELD.BIN exactly, proving nothing
            // else was touched.
            Assert.Equal(l_size, BitConverter.ToUInt32(l_after, 197212));
            BitConverter.GetBytes(l_size).CopyTo(l_fieldBin, 197212);
            Assert.Equal(l_fieldBin, l_after);
        }

        [Fact]
        public void AGrownFileMovesToAFreeRunAndTheTablesFollow()
        {
            IsoImage l_iso = Image(out string l_image);
            var l_field = new CFieldManager();
            l_field.LoadFromISO(l_image, "TEST.DAT", false);

            // 3000 characters push the file past one 2048-byte sector, so it must move to the
            // first free sector.
            l_field.SetMessages(new List<string> { LongText(3000), "Yes", "End" });
            l_field.SaveInISO();

            (uint l_sector, uint l_size) = Record(l_image, "TEST.DAT");
            Assert.Equal((uint)l_iso.FreeStart, l_sector);
            Assert.True(l_size > IsoImage.DATA);
            byte[] l_fieldBin = Unpacked(l_image, "FIELD.BIN");
            Assert.Equal(new[] { l_sector, l_size }, new[] { BitConverter.ToUInt32(l_fieldBin, 197208), BitConverter.ToUInt32(l_fieldBin, 197212) });
            (uint l_binSector, uint l_binSize) = Record(l_image, "FIELD.BIN");
            // The boot file at sector 24 holds FIELD.BIN's sector and size at 0x393F8 and 0x393FC.
            // These must match FIELD.BIN's current directory record.
            byte[] l_boot = IsoImage.Read(l_image, 24, 0x39700);
            Assert.Equal(new[] { l_binSector, l_binSize }, new[] { BitConverter.ToUInt32(l_boot, 0x393F8), BitConverter.ToUInt32(l_boot, 0x393FC) });
            // A .frg file written beside the image holds, at offset 8, the sector TEST.DAT had
            // before the move.
            byte[] l_frg = File.ReadAllBytes(Path.ChangeExtension(l_image, ".frg"));
            Assert.Equal((uint)l_iso.Sectors["TEST.DAT"], BitConverter.ToUInt32(l_frg, 8));
            byte[] l_bytes = File.ReadAllBytes(l_image);
            // The image length is unchanged, and the last sector still has the data sub-header
            // byte 8 at 16 + 2.
            Assert.Equal(l_bytes.Length, (l_iso.FreeStart + IsoImage.FREE_SECTORS + 1) * IsoImage.SECTOR);
            Assert.Equal(8, l_bytes[l_bytes.Length - IsoImage.SECTOR + 18]);     // the spare sector is kept

            var l_reload = new CFieldManager();
            l_reload.LoadFromISO(l_image, "TEST.DAT", false);
            Assert.Equal(LongText(3000), l_reload.GetMessages()[0]);
            Assert.Single(l_reload.Models);

            // two updates through one manager: the second starts from where the first put the file
            var l_manager = new CUpdateManager(l_image);
            byte[] l_packed = FieldFiles.Pack(FieldFiles.Build(FieldFiles.Texts(LongText(6000), "Yes", "End"), new byte[0][]));
            // The same bytes give true on the first update and false on the second. The extracted
            // file then holds the 6000-character text.
            Assert.True(l_manager.UpdateFile("TEST.DAT", l_packed));
            Assert.False(l_manager.UpdateFile("TEST.DAT", l_packed));
            Assert.Equal(LongText(6000), new CFieldManager().GetMessagesFromDat(ExtractDat(l_image))[0]);
        }

        [Theory]
        [InlineData("TEST.LZS", "BATTLE.X", 294224)]
        [InlineData("TEST.BSZ", "WORLD.BIN", 158244)]
        public void AMovedFileUpdatesItsArchiveTableAndNothingElse(string p_name, string p_archive, int p_table)
        {
            Image(out string l_image);
            byte[] l_before = Unpacked(l_image, p_archive);

            // Two full sectors cannot fit the file's one-sector run, so it moves.
            Assert.True(new CUpdateManager(l_image).UpdateFile(p_name, new byte[2 * IsoImage.DATA]));

            (uint l_sector, uint l_size) = Record(l_image, p_name);
            // Only the (sector, size) pair at the table offset may change. The old unpacked
            // archive, patched with the new record, must equal the new archive.
            IsoImage.Pairs((int)l_sector, (int)l_size).CopyTo(l_before, p_table);
            Assert.Equal(l_before, Unpacked(l_image, p_archive));
        }

        [Fact]
        public void KernelWindowAndMenuAreSavedIntoTheImage()
        {
            Image(out string l_image);
            var l_kernel = new CKernelManager();
            l_kernel.LoadKernelFromIso(l_image);
            // A 2500-character description changes the kernel's size. YAMADA.BIN's first 8 bytes
            // must then equal KERNEL.BIN's sector and size.
            l_kernel.SetSection(new List<string> { LongText(2500) }, eKernelSections.CommandDescr);
            l_kernel.SaveFileInIso();
            var l_window = new CWindowManager();
            l_window.LoadFromIso(l_image);
            StrFont l_font = l_window.GetFont();
            l_font.picData[0] = 0x99;
            l_window.SetFont(l_font);
            l_window.SaveFileInIso(l_image);
            // The menu is extracted to a file so LoadFile can read it, then saved into the image
            // with a new text.
            new CFieldManager().ExtractFromISO(l_image, "CNFGMENU.MNU", l_image + ".MNU");
            var l_menu = new CMenuManager();
            Assert.Equal("Speed", l_menu.LoadFile("CNFGMENU.MNU", File.ReadAllBytes(l_image + ".MNU"))[0]);
            l_menu.SaveFileInIso(new List<string> { "Fast" }, "CNFGMENU.MNU", l_image);

            var l_kernelBack = new CKernelManager();
            l_kernelBack.LoadKernelFromIso(l_image);
            Assert.Equal(LongText(2500), Assert.Single(l_kernelBack.GetSection(eKernelSections.CommandDescr)));
            (uint l_sector, uint l_size) = Record(l_image, "KERNEL.BIN");
            Assert.Equal(IsoImage.Pairs((int)l_sector, (int)l_size), IsoImage.Read(l_image, (int)Record(l_image, "YAMADA.BIN").Item1, 8));
            var l_windowBack = new CWindowManager();
            l_windowBack.LoadFromIso(l_image);
            Assert.Equal(0x99, l_windowBack.GetFont().picData[0]);
            (uint l_menuSector, uint l_menuSize) = Record(l_image, "CNFGMENU.MNU");
            Assert.Equal("Fast", new CMenuManager().LoadFile("CNFGMENU.MNU", IsoImage.Read(l_image, (int)l_menuSector, (int)l_menuSize))[0]);
        }
    }
}
