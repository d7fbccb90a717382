// Stand-in for the band (a device): a simulated BLE peripheral for the Plugin.BLE stand-in. It answers the frames the
// app writes in the band's own format (version, device ID, firmware pack → update result), prints the keep-alive
// frames it receives, and while connected streams physiology frames made from a readings file, paced by their RR intervals.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Plugin.BLE;

namespace Band
{
    /// <summary>One beat of a readings file: RR interval (ms), body movement, temperature (°C), SpO2 (%), power (%).</summary>
    public record Reading(int RR, int Movement, double Temperature, int SpO2, int Power);

    public class SimulatedBand : ISimulatedPeripheral
    {
        public static readonly Guid NotifyService = Guid.Parse("0000ffe0-0000-1000-8000-00805f9b34fb");
        public static readonly Guid NotifyCharacteristic = Guid.Parse("0000ffe4-0000-1000-8000-00805f9b34fb");
        public static readonly Guid WriteService = Guid.Parse("0000ffe5-0000-1000-8000-00805f9b34fb");
        public static readonly Guid WriteCharacteristic = Guid.Parse("0000ffe9-0000-1000-8000-00805f9b34fb");
        static readonly Guid AdvertisedService = Guid.Parse("0000fff0-0000-1000-8000-00805f9b34fb");

        const byte Header = 0xaa, Physiology = 0x55, DeviceData = 0xbb, KeepAlive = 0x2a, UpdatePack = 0x0a;
        const byte VersionCommand = 0x10, DeviceIdCommand = 0x19;
        const int NotificationSize = 20;

        readonly IReadOnlyList<Reading> _readings;
        readonly object _air = new object();        // one frame's notifications go out together
        readonly List<byte> _received = new List<byte>();
        ISimulatedLink _link;
        CancellationTokenSource _streaming;

        public SimulatedBand(string name, byte[] deviceId, string version, IReadOnlyList<Reading> readings)
        {
            Name = name;
            DeviceId = deviceId;
            Version = version;
            _readings = readings;
            var guid = new byte[16];                // as Android's Plugin.BLE: the MAC address in the last 6 bytes
            Array.Copy(deviceId, deviceId.Length - 6, guid, 10, 6);
            Id = new Guid(guid);
        }

        public Guid Id { get; }

        public string Name { get; }

        public byte[] DeviceId { get; }

        public string Version { get; private set; }

        public IReadOnlyDictionary<Guid, Guid[]> Services { get; } = new Dictionary<Guid, Guid[]>
        {
            [NotifyService] = new[] { NotifyCharacteristic },
            [WriteService] = new[] { WriteCharacteristic },
            [AdvertisedService] = new Guid[0],
        };

        /// <summary>
        /// The bands that the setting names: readings files separated by the path separator, one band each,
        /// named TV-BAND-1, TV-BAND-2, ... with an ID of their own (the same for the same file at the same place).
        /// </summary>
        public static List<SimulatedBand> FromSetting(string setting)
        {
            var files = (setting ?? string.Empty).Split(Path.PathSeparator, StringSplitOptions.RemoveEmptyEntries);
            return files.Select((file, i) =>
            {
                var id = SHA256.HashData(Encoding.UTF8.GetBytes($"{i + 1}:{Path.GetFullPath(file)}")).Take(12).ToArray();
                return new SimulatedBand($"TV-BAND-{i + 1}", id, "V1.0", ReadFile(file));
            }).ToList();
        }

        /// <summary>One beat a line: RR (ms, 0 = no beat), body movement, temperature (°C), SpO2 (%), power (%); '#' starts a comment.</summary>
        public static List<Reading> ReadFile(string path)
        {
            var readings = new List<Reading>();
            var lineNumber = 0;
            foreach (var line in File.ReadLines(path))
            {
                lineNumber++;
                var text = line.Split('#')[0];
                var fields = text.Split(new[] { ' ', '\t', ',' }, StringSplitOptions.RemoveEmptyEntries);
                if (fields.Length == 0)
                    continue;
                var values = fields.Select(f => double.TryParse(f, NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : double.NaN).ToArray();
                if (values.Length != 5 || values.Any(double.IsNaN))
                    throw new FormatException($"{path}:{lineNumber}: expected RR movement temperature SpO2 power, got \"{line.Trim()}\"");
                readings.Add(new Reading((int)values[0], (int)values[1], values[2], (int)values[3], (int)values[4]));
            }
            if (readings.Count == 0)
                throw new FormatException($"{path}: no readings");
            return readings;
        }

        public void Connected(ISimulatedLink link)
        {
            Disconnected();
            var streaming = new CancellationTokenSource();
            lock (_air)
            {
                _link = link;
                _streaming = streaming;
            }
            _ = StreamAsync(link, streaming.Token);
        }

        public void Disconnected()
        {
            lock (_air)
            {
                _streaming?.Cancel();
                _streaming = null;
                _link = null;
                _received.Clear();
            }
        }

        /// <summary>Physiology frames from the readings, each after its RR interval, from the start again at the end.</summary>
        async Task StreamAsync(ISimulatedLink link, CancellationToken token)
        {
            try
            {
                for (var i = 0; link.IsConnected; i = (i + 1) % _readings.Count)
                {
                    var reading = _readings[i];
                    await Task.Delay(reading.RR > 0 ? reading.RR : 1000, token);
                    Send(link, PhysiologyFrame(reading));
                }
            }
            catch (OperationCanceledException)
            {
            }
        }

        /// <summary>AA 55 00, BM[0], BM[1..3], temperature ×10, 0, movement level, RR, SpO2, 0, BM[4], 0, power, XOR.</summary>
        static byte[] PhysiologyFrame(Reading r)
        {
            var frame = new byte[23];
            frame[0] = Header;
            frame[1] = Physiology;
            frame[3] = (byte)r.Movement;
            foreach (var at in new[] { 4, 6, 8, 18 })
                PutInt16(frame, at, r.Movement);
            PutInt16(frame, 10, (int)Math.Round(r.Temperature * 10));
            frame[13] = (byte)r.Movement;
            PutInt16(frame, 14, r.RR);
            frame[16] = (byte)r.SpO2;
            frame[21] = (byte)r.Power;
            frame[22] = Xor(frame, frame.Length - 1);
            return frame;
        }

        /// <summary>AA BB, total length, command, 0, payload, XOR.</summary>
        static byte[] DeviceFrame(byte command, byte[] payload)
        {
            var frame = new byte[7 + payload.Length];
            frame[0] = Header;
            frame[1] = DeviceData;
            PutInt16(frame, 2, frame.Length);
            frame[4] = command;
            payload.CopyTo(frame, 6);
            frame[frame.Length - 1] = Xor(frame, frame.Length - 1);
            return frame;
        }

        /// <summary>A frame as BLE notifications of at most 20 bytes.</summary>
        void Send(ISimulatedLink link, byte[] frame)
        {
            lock (_air)
            {
                for (var at = 0; at < frame.Length && link.IsConnected && link == _link; at += NotificationSize)
                    link.Notify(NotifyCharacteristic, frame.Skip(at).Take(NotificationSize).ToArray());
            }
        }

        public void Written(Guid characteristic, byte[] value)
        {
            if (characteristic != WriteCharacteristic)
                return;
            var replies = new List<byte[]>();
            ISimulatedLink link;
            lock (_air)
            {
                link = _link;
                _received.AddRange(value);
                for (var taken = Take(replies); taken > 0; taken = Take(replies))
                    _received.RemoveRange(0, taken);
            }
            if (link != null)
                replies.ForEach(reply => Send(link, reply));
        }

        /// <summary>
        /// Takes the frame at the start of what was received: the number of bytes used (0 = wait for more);
        /// a byte that starts no frame is skipped.
        /// </summary>
        int Take(List<byte[]> replies)
        {
            var bytes = _received;
            if (bytes.Count < 2)
                return 0;
            if (bytes[0] != Header)
                return 1;
            switch (bytes[1])
            {
                case KeepAlive:                     // AA 2A 01 01
                    if (bytes.Count < 4)
                        return 0;
                    Xamarin.Forms.Platform.Text.TextConsole.Write($"[{Name}] keep-alive");
                    return 4;
                case DeviceData:
                    if (bytes.Count < 4)
                        return 0;
                    var length = bytes[2] << 8 | bytes[3];
                    if (length < 7)
                        return 1;
                    if (bytes.Count < length)
                        return 0;
                    var frame = bytes.Take(length).ToArray();
                    if (Xor(frame, length - 1) == frame[length - 1])
                    {
                        if (frame[4] == VersionCommand)
                            replies.Add(DeviceFrame(VersionCommand, Encoding.UTF8.GetBytes(Version)));
                        else if (frame[4] == DeviceIdCommand)
                            replies.Add(DeviceFrame(DeviceIdCommand, DeviceId));
                    }
                    return length;
                case UpdatePack:                    // AA 0A, firmware length (4 bytes), firmware, XOR
                    if (bytes.Count < 6)
                        return 0;
                    var firmwareLength = (long)bytes[2] << 24 | (long)bytes[3] << 16 | (long)bytes[4] << 8 | bytes[5];
                    if (bytes.Count < 7 + firmwareLength)
                        return 0;
                    var pack = bytes.Take(7 + (int)firmwareLength).ToArray();
                    var version = FirmwareVersion(pack.Skip(6).Take((int)firmwareLength).ToArray());
                    var good = Xor(pack, pack.Length - 1) == pack[pack.Length - 1] && version.Length > 0;
                    if (good)
                        Version = version;
                    replies.Add(DeviceFrame(UpdatePack, new[] { good ? (byte)0x00 : (byte)0x01 }));
                    return pack.Length;
                default:
                    return 1;
            }
        }

        /// <summary>The version that a firmware brings: its text up to the first line break or NUL (none: a bad firmware).</summary>
        public static string FirmwareVersion(byte[] firmware)
        {
            var end = Array.FindIndex(firmware, b => b == '\n' || b == '\r' || b == 0);
            return Encoding.UTF8.GetString(firmware, 0, end < 0 ? firmware.Length : end).Trim();
        }

        static void PutInt16(byte[] frame, int at, int value)
        {
            frame[at] = (byte)(value >> 8);
            frame[at + 1] = (byte)value;
        }

        static byte Xor(byte[] bytes, int count) => bytes.Take(count).Aggregate((byte)0, (sum, b) => (byte)(sum ^ b));
    }
}
