using System.Text;
using soldier;
using Xunit;

namespace soldier.Tests
{
    public class EventTests
    {
        /// <summary>
        /// Decodes a script the way CFieldManager does: one event per CreateEvent, then the list decodes.
        /// </summary>
        internal static CEventList Decode(params byte[][] p_events)
        {
            var l_list = new CEventList();
            foreach (byte[] l_bytes in p_events)
            {
                FF7EventObject l_evt = CFieldManager.CreateEvent((eventOpCodes)l_bytes[0]);
                Assert.Equal(l_bytes.Length, l_evt.Size);
                l_evt.Data = (byte[])l_bytes.Clone();
                l_list.Add(l_evt);
            }
            l_list.DecodeData();
            return l_list;
        }

        [Theory]
        [InlineData(new byte[] { 0x00 })]
        [InlineData(new byte[] { 0x3C })]
        [InlineData(new byte[] { 0x3D })]
        [InlineData(new byte[] { 0x3F })]
        [InlineData(new byte[] { 0x4B, 0x05 })]
        [InlineData(new byte[] { 0x71, 0x01 })]
        [InlineData(new byte[] { 0x78, 0x21, 0x10, 0x04 })]
        [InlineData(new byte[] { 0x79, 0x20, 0x10, 0x04, 0x01 })]
        [InlineData(new byte[] { 0x7C, 0x01, 0x22 })]
        [InlineData(new byte[] { 0xCF, 0x03 })]
        public void NewEventsDecodeAndEncodeBack(byte[] p_bytes)
        {
            CEventList l_list = Decode(p_bytes);
            l_list[0].Data = null;
            l_list.EncodeData();
            Assert.Equal(p_bytes, l_list[0].Data);
        }

        [Theory]
        [InlineData(new byte[] { 0x15, 0x10, 0x03, 0x02, 0x00, 0x03, 0x00 })]
        [InlineData(new byte[] { 0x18, 0x10, 0x03, 0x00, 0x02, 0x01, 0x00, 0x02 })]
        [InlineData(new byte[] { 0x30, 0x00, 0x20, 0x02 })]
        public void NewJumpEventsFindTheirTargetAndEncodeBack(byte[] p_bytes)
        {
            CEventList l_list = Decode(p_bytes, new byte[] { 0x5F }, new byte[] { 0x00 });

            Assert.Equal(l_list[2].Id, ((FF7EventObjectFlow)l_list[0]).Jump);
            l_list[0].Data = null;
            l_list.EncodeData();
            Assert.Equal(p_bytes, l_list[0].Data);
        }

        [Fact]
        public void AnIfShowsItsCondition()
        {
            CEventList l_list = Decode(new byte[] { 0x14, 0x10, 0x03, 0x02, 0x00, 0x01 }, new byte[] { 0x00 });

            Assert.Equal("IFUB($GB103 == 2)", l_list[0].ToStringRuntime());
        }

        [Fact]
        public void Crc32OfTheCheckString()
        {
            Assert.Equal(0xCBF43926u, new Crc32().ComputeChecksum(Encoding.ASCII.GetBytes("123456789")));
        }
    }
}
