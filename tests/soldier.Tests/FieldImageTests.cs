/*
 * Tests the background image and the walkmesh and camera reading. A field from FieldFiles is
 * written with a hand-made .MIM beside it, then loaded and rendered. The pixels are checked
 * against the palette colours, and the field is saved again to show that its bytes are unchanged.
 */
using System.Drawing;
using soldier;
using Xunit;

namespace soldier.Tests
{
    public class FieldImageTests
    {
        /// <summary>
        /// A .MIM: two palettes (palette 1: index 3 red, 4 green, 5 blue), then a picture of two texture pages
        /// (VRAM x 320, page 5 and 6), 32 rows of 256 bytes.
        /// </summary>
        private static byte[] Mim()
        {
            var l_mim = new List<byte>();
            // Each MIM block begins with its total length: 12 header bytes, which are this length
            // plus four shorts, then the data, here two palettes of 256 two-byte colours.
            l_mim.AddRange(BitConverter.GetBytes(12 + 2 * 512));
            l_mim.AddRange(FieldFiles.Shorts(0, 480, 256, 2));
            var l_palettes = new byte[1024];
            // Offset 512 + 6 is entry 3 of palette 1, so the 15-bit colours 0x001F, 0x03E0 and
            // 0x7C00 (red, green, blue) land at entries 3, 4 and 5.
            FieldFiles.Shorts(0x001F, 0x03E0, 0x7C00).CopyTo(l_palettes, 512 + 6);
            l_mim.AddRange(l_palettes);
            l_mim.AddRange(BitConverter.GetBytes(12 + 32 * 256));
            // At VRAM x 320 with a width of 128 two-byte units, each row is 256 bytes and spans
            // pages 5 and 6, since 320 / 64 = 5.
            l_mim.AddRange(FieldFiles.Shorts(320, 0, 128, 32));
            var l_picture = new byte[32 * 256];
            l_picture[0] = 3;                                       // tile A, page 5
            l_picture[16] = 4;                                      // tile B
            l_picture[128] = 5;                                     // tile C, page 6
            // 0x7C1F sets both the red and the blue bits, which is why the sprite pixel is
            // expected to be magenta.
            FieldFiles.Shorts(0x7C1F).CopyTo(l_picture, 16 * 256 + 16); // sprite, 16-bit
            l_mim.AddRange(l_picture);
            return l_mim.ToArray();
        }

        [Fact]
        public void MakeImageDrawsTheTilesFromTheMim()
        {
            byte[] l_data = FieldFiles.Build(FieldFiles.Texts("a"), new byte[0][]);
            string l_dat = FieldFiles.Write(l_data);
            string l_mim = Path.ChangeExtension(l_dat, ".MIM");
            File.WriteAllBytes(l_mim, FieldFiles.Pack(Mim()));
            var l_field = new CFieldManager();
            l_field.LoadFromFile(l_dat, false);

            l_field.LoadInformationsMIM(l_mim);
            using Bitmap l_image = l_field.MakeImage();

            // The sprite at -16, -16 and the tiles reaching 32 give a 48-pixel square, shifting
            // field coordinates by 16: tile A at 0, 0 is read at pixel 16, 16.
            Assert.Equal(48, l_image.Width);
            Assert.Equal(48, l_image.Height);
            Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), l_image.GetPixel(16, 16).ToArgb());
            Assert.Equal(Color.FromArgb(0, 255, 0).ToArgb(), l_image.GetPixel(32, 16).ToArgb());
            Assert.Equal(Color.FromArgb(0, 0, 255).ToArgb(), l_image.GetPixel(16, 32).ToArgb());
            Assert.Equal(Color.FromArgb(255, 0, 255).ToArgb(), l_image.GetPixel(0, 0).ToArgb());

            // With no path, the save goes back to the loaded .DAT, and its unpacked bytes must
            // equal the built ones.
            l_field.SaveScriptInFile();
            Assert.Equal(l_data, FieldFiles.Unpack(l_dat));
        }

        [Fact]
        public void WalkmeshAndCameraAreRead()
        {
            var l_field = new CFieldManager();
            l_field.LoadFromFile(FieldFiles.Write(FieldFiles.Build(FieldFiles.Texts("a"), new byte[0][])), false);

            StrWalkmeshSector l_sector = Assert.Single(l_field.Walkmesh);
            // The walkmesh section's vertices are 1,2,3 / 4,5,6 / 7,8,9, each followed by a
            // padding short, so x is 1, 4, 7 and the third z is 9.
            Assert.Equal(new short[] { 1, 4, 7 }, l_sector.vertices.Select(v => v.x));
            Assert.Equal(9, l_sector.vertices[2].z);
            // Camera axes are shorts scaled by 4096, so 4096, -4096 and 2048 read as 1, -1 and
            // 0.5. The position is 32-bit, and -200 is written as the shorts -200 and -1.
            Assert.Equal(1f, l_field.m_cameraVertices[0].x);
            Assert.Equal(-1f, l_field.m_cameraVertices[1].y);
            Assert.Equal(0.5f, l_field.m_cameraVertices[2].z);
            Assert.Equal(new[] { 100f, -200f, 300f },
                new[] { l_field.m_cameraPosition.tx, l_field.m_cameraPosition.ty, l_field.m_cameraPosition.tz });
        }
    }
}
