using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BRARENEX.Device.Band;
using BRARENEX.Device.Band.Codec;
using BRARENEX.Device.Band.Data;
using SelreLix.Core.Buffer;
using SelreLix.Core.Codec;
using Xunit;

namespace CALVOVIK.Tests.BandCodec
{
    public class BandCodecTests
    {
        // physiology frame: BM 1..5, 36.5 °C, BM level 2, RR 1000 ms, SpO2 98 %, battery 80
        const string Physiology = "AA 55 00 01 00 02 00 03 00 04 01 6D 00 02 03 E8 62 00 00 05 00 50";

        static byte[] Frame(string hex)
        {
            var bytes = hex.Split(' ').Select(h => Convert.ToByte(h, 16)).ToList();
            bytes.Add(bytes.Aggregate((byte)0, (s, b) => (byte)(s ^ b)));
            return bytes.ToArray();
        }

        static byte[] Ascii(string hexHead, string text) =>
            Frame(hexHead + " " + string.Join(" ", text.Select(c => ((byte)c).ToString("X2"))));

        // every frame the decoder returns for a sequence of chunks, as the BLE producer takes them
        static List<IDecodeData> DecodeAll(DataDecoder decoder, params byte[][] chunks)
        {
            var result = new List<IDecodeData>();
            foreach (var chunk in chunks)
                for (var data = decoder.Decode(chunk); data != null; data = decoder.Decode(new byte[0]))
                    result.Add(data);
            return result;
        }

        [Fact]
        public void DecodesEveryFrameKindFromAStream()
        {
            var stream = new[]
            {
                Frame(Physiology),
                Frame("AA 55 81 07 02 48 00 61 00 4B 62 00 01 00 00 00 78 50 00 01 6D 50"),
                Ascii("AA BB 00 0B 10 00", "V1.0"),
                Ascii("AA BB 00 18 20 00", "AA:BB:CC:DD:EE:FF"),
                Frame("AA BB 00 13 19 00 01 02 03 04 05 06 07 08 09 0A 0B 0C"),
                Frame("AA BB 00 08 0A 00 00"),
                Frame("AA BB 00 08 0A 00 01"),
            }.SelectMany(b => b).ToArray();

            var frames = DecodeAll(new DataDecoder(), stream);

            Assert.Equal(7, frames.Count);
            var p = Assert.IsType<DecodeData>(frames[0]);
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, p.BodyMovementCollection);
            Assert.Equal(36.5f, p.Temperature);
            Assert.Equal(2, p.BodyMovementLevel);
            Assert.Equal(1000, p.HeartBeatInterphase);
            Assert.Equal(60, p.HeartRate);
            Assert.Equal(98, p.BloodOxygen);
            Assert.Equal(80, p.Power);
            var f = Assert.IsType<DecodeFeiYanData>(frames[1]);
            Assert.Equal((7, 72, 75, 98, 120, 80, 36.5), (f.ID, f.HeartRateAvg, f.HeartRate, f.BloodOxygen, f.Systolic, f.Diastolic, f.Temperature));
            Assert.Equal("V1.0", Assert.IsType<DecodeVersionData>(frames[2]).Version);
            Assert.Equal("AA:BB:CC:DD:EE:FF", Assert.IsType<DecodeMacAddressData>(frames[3]).MacAddress);
            Assert.Equal(Enumerable.Range(1, 12).Select(i => (byte)i), Assert.IsType<DecodeDeviceIDData>(frames[4]).UID);
            Assert.True(Assert.IsType<DecodeUpdateData>(frames[5]).IsSucceed);
            Assert.False(Assert.IsType<DecodeUpdateData>(frames[6]).IsSucceed);
        }

        [Fact]
        public void FrameSplitOverTwoNotificationsWaitsForItsRest()
        {
            var decoder = new DataDecoder();
            var frame = Frame(Physiology);

            Assert.Null(decoder.Decode(frame.Take(20).ToArray()));
            Assert.Equal(1000, Assert.IsType<DecodeData>(decoder.Decode(frame.Skip(20).ToArray())).HeartBeatInterphase);
            Assert.Equal(0, decoder.Buffer.Remaining);
        }

        [Fact]
        public void JunkAndBadChecksumsAreDroppedAndLaterFramesStillDecode()
        {
            var bad = Frame(Physiology);
            bad[^1] ^= 0xFF;
            var fakeHeader = new byte[] { 0xAA, 0x00, 0x13 };   // a header byte followed by no known class
            var chunk = new byte[] { 0x01, 0x02 }.Concat(bad).Concat(fakeHeader).Concat(Ascii("AA BB 00 0B 10 00", "V2.1")).ToArray();

            var frames = DecodeAll(new DataDecoder(), chunk);

            Assert.Equal("V2.1", Assert.IsType<DecodeVersionData>(Assert.Single(frames)).Version);
        }

        [Fact]
        public void BufferFindsUtf16CharsAtWholeCharsOnly()
        {
            var buffer = new DataBuffer().PutChar('A').PutChar('B');   // 00 41 00 42

            Assert.Equal(2, buffer.GetCharIndex('B'));
            Assert.Equal(-1, buffer.GetCharIndex('\u4100'));   // 41 00 straddles two chars
            Assert.Equal(-1, buffer.GetCharIndex('C'));
        }

        [Fact]
        public void BufferReadsANullTerminatedUtf16String()
        {
            var buffer = new DataBuffer().PutString("AB", Encoding.Unicode).Put(new byte[] { 0, 0 }).PutString("C", Encoding.Unicode);

            Assert.Equal("AB", buffer.GetString(Encoding.Unicode));
            Assert.Equal("C", buffer.GetString(Encoding.Unicode));
        }

        [Fact]
        public void EncodesTheCommandsTheAppSends()
        {
            var encoder = new DataEncoder();

            Assert.Equal(new byte[] { 0xAA, 0xBB, 0x00, 0x07, 0x10, 0x00, 0x06 }, encoder.EncodeToByte(new EncodeData { DataType = DataType.Version }));
            Assert.Equal(new byte[] { 0xAA, 0xBB, 0x00, 0x07, 0x19, 0x00, 0x0F }, encoder.EncodeToByte(new EncodeData { DataType = DataType.DeviceID }));
            Assert.Equal(new byte[] { 0xAA, 0x2A, 0x01, 0x01 }, encoder.EncodeToByte(new EncodeData { DataType = DataType.KeepAlive, Data = new EncodeKeepAliveData() }));
            var chunk = new byte[] { 1, 2, 3 };
            Assert.Equal(chunk, encoder.EncodeToByte(new EncodeData { DataType = DataType.Update, Data = new EncodeUpdateData { UpdateData = chunk } }));
        }
    }
}
