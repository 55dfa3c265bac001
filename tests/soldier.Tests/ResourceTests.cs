/*
 * Checks CFieldManager's LZSS packing in both directions and CResourceManager's text tables:
 * encoding, decoding, a full byte round trip, and a table loaded from an XML file.
 */
using System.Text;
using soldier;
using Xunit;

namespace soldier.Tests
{
    public class ResourceTests
    {
        private static byte[] Bytes(string p_text) => Encoding.Latin1.GetBytes(p_text);

        [Fact]
        public void LzssCompressThenDecompressGivesTheDataBack()
        {
            // The first 5000 bytes repeat a 13-character phrase so the compressor finds matches,
            // and the rest is seeded noise, so every run gets the same data.
            byte[] l_data = new byte[9000];
            var l_random = new Random(7);
            for (int i = 0; i < l_data.Length; i++)
                l_data[i] = i < 5000 ? (byte)"field script "[i % 13] : (byte)l_random.Next(256);

            var l_ms = new MemoryStream();
            l_ms.Write(l_data, 0, l_data.Length);
            byte[] l_packed = CFieldManager.Compress(l_ms);

            // The 4000 random bytes barely shrink, so this bound holds only if the repeated part
            // compresses well.
            Assert.True(l_packed.Length < 6000);
            Assert.Equal(l_data, CFieldManager.Decompress(l_packed).ToArray());
        }

        [Fact]
        public void LzssDecompressReadsLiteralsAndAWindowReference()
        {
            // flags 0x07: three literals then a reference to window position 0xFEE, length 3 + 3
            byte[] l_packed = { 6, 0, 0, 0, 0x07, (byte)'a', (byte)'b', (byte)'c', 0xEE, 0xF3 };
            // The leading little-endian 6 counts the packed bytes after it. Copying six bytes from
            // three written ones overlaps its own output and yields abc twice more.
            Assert.Equal(Bytes("abcabcabc"), CFieldManager.Decompress(l_packed).ToArray());
        }

        /// <summary>
        /// {TIFA} encodes to 0xEC with the FIELD table, and {COLOR2} encodes to 0xEB with KERNEL.
        /// </summary>
        [Theory]
        [InlineData(eAsciiTableData.FIELD, "Héllo!\n{TIFA}{xFED2} end", 0xEC)]
        [InlineData(eAsciiTableData.KERNEL, "Héllo!\n{COLOR2}{xFED2} end", 0xEB)]
        public void TextTablesEncodeAndDecode(eAsciiTableData p_data, string p_text, int p_nameCode)
        {
            var l_res = new CResourceManager(p_data, eAsciiTableRegion.PAL);
            string l_encoded = l_res.EncodeString(p_text);

            Assert.Equal(0x28, l_encoded[0]);                 // 'H' = ASCII - 0x20
            Assert.True(l_encoded[1] >= 0x60);                // accented letter after ASCII
            Assert.Equal((char)0xE7, l_encoded[6]);           // new line
            Assert.Equal(p_nameCode, l_encoded[7]);           // character name / colour code
            Assert.Equal("\xFE\xD2", l_encoded.Substring(8, 2)); // escape with its second byte
            Assert.Equal((char)0xFF, l_encoded[^1]);
            Assert.Equal(p_text, l_res.DecodeString(l_encoded));
        }

        [Fact]
        public void DecodeThenEncodeKeepsEveryByte()
        {
            var l_res = new CResourceManager(eAsciiTableData.FIELD, eAsciiTableRegion.NTSC);
            var l_all = new StringBuilder();
            // Every byte except the 0xFF terminator is included.
            for (int i = 0; i < 0xFF; i++) l_all.Append((char)i);
            string l_bytes = l_all.ToString() + "\x5B\x5B\x58\x31\x5D\xFA";

            string l_text = l_res.DecodeString(l_bytes);

            // A byte with no printable entry comes back as an {x..} escape, which EncodeString
            // turns back into that byte.
            Assert.Contains("{xB9}", l_text);
            Assert.Equal(l_bytes + "\xFF", l_res.EncodeString(l_text));
            // Decoding ends at 0xFF, so a trailing terminator changes nothing.
            Assert.Equal(l_res.DecodeString("\x08\xFF"), l_res.DecodeString("\x08"));
        }

        [Fact]
        public void ACustomTableFileIsUsed()
        {
            string l_path = Path.GetTempFileName();
            File.WriteAllText(l_path, "<table><char code=\"00\" text=\"Z\" width=\"5\" /><char code=\"E7\" text=\"|\" width=\"0\" /></table>");
            var l_field = new CFieldManager(l_path);

            // Only the file's entries apply: 0x00 reads as Z and 0xE7 as |, and 0xFF still ends
            // the text.
            Assert.Equal("Z|Z", l_field.Resources.DecodeString("\x00\xE7\x00\xFF"));
            // The width attribute fills SizeTable, which is indexed by the encoded byte.
            Assert.Equal(5, l_field.Resources.SizeTable[l_field.Resources.EncodeChar('Z')]);
        }
    }
}
