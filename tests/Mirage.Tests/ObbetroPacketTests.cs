/*
 * Checks that the Obbetro decoder tells quoted control strings (ping, pong, id, close) apart from
 * JSON data while keeping the raw text, and that an emit wraps a packet's id and JSON.
 */
using Obbetro;
using Xunit;

namespace Mirage.Tests
{
    public class ObbetroPacketTests
    {
        [Theory]
        [InlineData("\"obbetro::ping::1700\"", ObbetroPacketType.PING)]
        [InlineData("\"obbetro::pong::1700\"", ObbetroPacketType.PONG)]
        [InlineData("\"obbetro::id::s-1\"", ObbetroPacketType.ID)]
        [InlineData("\"obbetro::server::close\"", ObbetroPacketType.CLOSE)]
        [InlineData("{\"type\":20,\"data\":{\"time\":5}}", ObbetroPacketType.DATA)]
        public void DecoderTellsControlPacketsFromData(string text, ObbetroPacketType type)
        {
            ObbetroPacket packet = new ObbetroDecoder().Decode(text);

            Assert.Equal(type, packet.ObbetroPacketType);
            // RawData must match the input exactly, quotes included.
            Assert.Equal(text, packet.RawData);
        }

        [Fact]
        public void DecodedDataKeepsItsFields()
        {
            ObbetroPacket packet = new ObbetroDecoder().Decode("{\"type\":40,\"data\":{\"hash\":\"abc\"}}");

            // JSONObject keeps numbers in the float field n, hence the int cast.
            Assert.Equal(40, (int)packet.JSONData.GetField("type").n);
            Assert.Equal("abc", packet.JSONData.GetField("data").GetField("hash").str);
        }

        [Fact]
        public void EmitWrapsChannelAndPayloadOnceAndReusesTheText()
        {
            var packet = new ObbetroPacket { JSONData = new JSONObject("{\"type\":20}") };
            packet.PacketId = 7;
            var encoder = new ObbetroEncoder();

            string first = encoder.EncodeEmit(packet);
            var sent = new JSONObject(first);

            Assert.Equal(7, (int)sent.GetField("id").n);
            Assert.Equal((int)ObbetroEmitterType.emit, (int)sent.GetField("type").n);
            // The emitted data array holds the channel name at index 0 and the packet's JSON at
            // index 1.
            Assert.Equal("data", sent.GetField("data").list[0].str);
            Assert.Equal(20, (int)sent.GetField("data").list[1].GetField("type").n);
            // Encoding the same packet again must yield the identical string.
            Assert.Equal(first, encoder.EncodeEmit(packet));
        }
    }
}
