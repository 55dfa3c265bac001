/*
 * Round-trip tests for events. Bytes become events through CFieldManager.CreateEvent, are decoded
 * as a CEventList, then re-encoded and compared with the input. Other checks cover jumps resolved
 * to event ids, the window permanency flag, signed parameter display, condition text and the
 * CRC-32 check value.
 */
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
                // Each byte array must be exactly the size the created event expects, so a wrong
                // test vector fails here and not later during decoding.
                Assert.Equal(l_bytes.Length, l_evt.Size);
                // The list works on its own copy of the inline bytes, and the test later compares
                // against the untouched original.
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
        [InlineData(new byte[] { 0x66, 0x12, 0x30, 1, 0, 2, 0, 3, 0 })]   // speed bank in the high nibble
        [InlineData(new byte[] { 0x68, 0x12, 0x30, 1, 0, 2, 0, 3, 0 })]
        public void EventsDecodeAndEncodeBack(byte[] p_bytes)
        {
            CEventList l_list = Decode(p_bytes);
            // Clearing Data means the compared bytes can only come from EncodeData rebuilding them
            // out of Params.
            l_list[0].Data = null;
            l_list.EncodeData();
            Assert.Equal(p_bytes, l_list[0].Data);
        }

        [Fact]
        public void AMateriaCombineKeepsItsDestination()
        {
            byte[] l_bytes = { 0x5D, 0x12, 0x34, 0x05, 10, 11, 12, 13, 14, 0 };
            var l_list = new CEventList();
            l_list.Add(new soldier.Events.EVT_CMTRA { Data = (byte[])l_bytes.Clone() });
            l_list.DecodeData();
            l_list.EncodeData();
            Assert.Equal(l_bytes, l_list[0].Data);
        }

        [Fact]
        public void APermanentWindowCannotBeClosed()
        {
            var l_mode = (soldier.Events.EVT_WMODE)Decode(new byte[] { 0x52, 0, 0, 1 })[0];
            Assert.False(l_mode.CanBeClosed);
            l_mode.CanBeClosed = true;
            // The byte 1 decoded above is the permanent case; setting CanBeClosed to true is
            // expected to store 0 in Permanency.
            Assert.Equal(0, l_mode.Params["Permanency"]);
        }

        [Fact]
        public void ASignedByteShowsItsSign()
        {
            // 251 is 0xFB as an unsigned byte, and read as signed it is -5.
            Assert.Equal("-5", FF7EventObject.DecodeParamValue(new StrVariables(eventBanks.FIELD, 251), zlen.Z_BYTE, true));
        }

        [Theory]
        [InlineData(new byte[] { 0x15, 0x10, 0x03, 0x02, 0x00, 0x03, 0x00 })]
        [InlineData(new byte[] { 0x18, 0x10, 0x03, 0x00, 0x02, 0x01, 0x00, 0x02 })]
        [InlineData(new byte[] { 0x30, 0x00, 0x20, 0x02 })]
        public void NewJumpEventsFindTheirTargetAndEncodeBack(byte[] p_bytes)
        {
            // A 0x5F event and a closing 0x00 give the jump somewhere to land; each vector is
            // expected to resolve to the third event's Id.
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
            // 0xCBF43926 is the standard CRC-32 check value for the ASCII string 123456789.
            Assert.Equal(0xCBF43926u, new Crc32().ComputeChecksum(Encoding.ASCII.GetBytes("123456789")));
        }
    }
}
