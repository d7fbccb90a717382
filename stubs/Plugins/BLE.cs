// Stand-in for Plugin.BLE: an always-on adapter whose radio range is a registry of simulated peripherals.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using Plugin.BLE.Abstractions.Exceptions;

namespace Plugin.BLE
{
    public static class CrossBluetoothLE
    {
        public static IBluetoothLE Current { get; } = new BluetoothLE();

        // Not in Plugin.BLE: the peripherals in range. A simulator adds its devices here; scans find them.
        public static IList<ISimulatedPeripheral> SimulatedPeripherals { get; } = new List<ISimulatedPeripheral>();
    }

    // Not in Plugin.BLE: a simulated device as the adapter sees it.
    public interface ISimulatedPeripheral
    {
        Guid Id { get; }

        string Name { get; }

        // its GATT table: service id -> characteristic ids
        IReadOnlyDictionary<Guid, Guid[]> Services { get; }

        // the app connected; the link sends notifications until the device is disconnected
        void Connected(ISimulatedLink link);

        // the app wrote value to a characteristic (answers go back through the link, as notifications)
        void Written(Guid characteristic, byte[] value);

        // the app disconnected
        void Disconnected();
    }

    // Not in Plugin.BLE: the peripheral's side of one connection.
    public interface ISimulatedLink
    {
        bool IsConnected { get; }

        // a notification; the app sees it (ValueUpdated) when it has started updates on that characteristic
        void Notify(Guid characteristic, byte[] value);

        // the device goes out of range: the adapter raises DeviceConnectionLost
        void Lose();
    }

    class BluetoothLE : IBluetoothLE
    {
        public BluetoothState State => BluetoothState.On;

        public bool IsAvailable => true;

        public bool IsOn => State == BluetoothState.On;

        public IAdapter Adapter { get; } = new Adapter();
    }

    class Adapter : IAdapter
    {
        readonly Dictionary<Guid, Device> _devices = new Dictionary<Guid, Device>();
        readonly List<IDevice> _discovered = new List<IDevice>();
        CancellationTokenSource _scan;

        public bool IsScanning { get; private set; }

        public int ScanTimeout { get; set; } = 10000;

        public ScanMode ScanMode { get; set; } = ScanMode.LowPower;

        public event EventHandler<DeviceEventArgs> DeviceDiscovered;

        public event EventHandler<DeviceErrorEventArgs> DeviceConnectionLost;

        // The peripherals in range advertise shortly after the start; the task ends at the timeout or at Stop.
        public async Task StartScanningForDevicesAsync(Guid[] serviceUuids = null, Func<IDevice, bool> deviceFilter = null, bool allowDuplicatesKey = false, CancellationToken cancellationToken = default)
        {
            if (IsScanning)
            {
                return;
            }
            var scan = _scan = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            var token = scan.Token;
            IsScanning = true;
            _discovered.Clear();
            try
            {
                var advertising = Math.Min(300, ScanTimeout);
                await Task.Delay(advertising, token);
                foreach (var peripheral in InRange())
                {
                    if (serviceUuids != null && serviceUuids.Length > 0 && !serviceUuids.Any(peripheral.Services.ContainsKey))
                    {
                        continue;
                    }
                    var device = DeviceOf(peripheral);
                    if (deviceFilter != null && !deviceFilter(device))
                    {
                        continue;
                    }
                    if (!_discovered.Contains(device))
                    {
                        _discovered.Add(device);
                        DeviceDiscovered?.Invoke(this, new DeviceEventArgs { Device = device });
                    }
                }
                await Task.Delay(ScanTimeout - advertising, token);
            }
            catch (OperationCanceledException)
            {
            }
            finally
            {
                if (_scan == scan)
                {
                    IsScanning = false; // not when a newer scan runs already
                }
            }
        }

        public Task StopScanningForDevicesAsync()
        {
            _scan?.Cancel();
            IsScanning = false;
            return Task.CompletedTask;
        }

        public async Task ConnectToDeviceAsync(IDevice device, ConnectParameters connectParameters = default, CancellationToken cancellationToken = default)
        {
            var known = device as Device ?? throw new ArgumentException("Not a device of this adapter.", nameof(device));
            await Task.Delay(100, cancellationToken); // the link-up
            if (!InRange().Contains(known.Peripheral))
            {
                throw new DeviceConnectionException(known.Id, known.Name, "Device is out of range.");
            }
            if (known.State != DeviceState.Connected)
            {
                known.Connect(this);
            }
        }

        public async Task<IDevice> ConnectToKnownDeviceAsync(Guid deviceGuid, ConnectParameters connectParameters = default, CancellationToken cancellationToken = default)
        {
            var peripheral = InRange().FirstOrDefault(p => p.Id == deviceGuid);
            if (peripheral == null)
            {
                await Task.Delay(100, cancellationToken);
                throw new DeviceConnectionException(deviceGuid, string.Empty, $"Failed to connect to device {deviceGuid}.");
            }
            var device = DeviceOf(peripheral);
            await ConnectToDeviceAsync(device, connectParameters, cancellationToken);
            return device;
        }

        public Task DisconnectDeviceAsync(IDevice device)
        {
            if (device is Device known && known.State == DeviceState.Connected)
            {
                known.Drop();
                known.Peripheral.Disconnected();
            }
            return Task.CompletedTask;
        }

        internal void Lost(Device device)
        {
            device.Drop();
            DeviceConnectionLost?.Invoke(this, new DeviceErrorEventArgs { Device = device, ErrorMessage = "Connection lost." });
        }

        static List<ISimulatedPeripheral> InRange()
        {
            lock (CrossBluetoothLE.SimulatedPeripherals)
            {
                return CrossBluetoothLE.SimulatedPeripherals.ToList();
            }
        }

        Device DeviceOf(ISimulatedPeripheral peripheral)
        {
            if (!_devices.TryGetValue(peripheral.Id, out var device) || device.Peripheral != peripheral)
            {
                _devices[peripheral.Id] = device = new Device(peripheral);
            }
            return device;
        }
    }

    class Device : IDevice
    {
        Link _link;
        List<Service> _services = new List<Service>();

        public Device(ISimulatedPeripheral peripheral)
        {
            Peripheral = peripheral;
        }

        internal ISimulatedPeripheral Peripheral { get; }

        public Guid Id => Peripheral.Id;

        public string Name => Peripheral.Name;

        public DeviceState State => _link != null ? DeviceState.Connected : DeviceState.Disconnected;

        public Task<IService> GetServiceAsync(Guid id, CancellationToken cancellationToken = default)
        {
            return Task.FromResult<IService>(_services.FirstOrDefault(s => s.Id == id));
        }

        internal void Connect(Adapter adapter)
        {
            _services = Peripheral.Services.Select(s => new Service(this, s.Key, s.Value)).ToList();
            _link = new Link(adapter, this);
            Peripheral.Connected(_link);
        }

        internal void Drop()
        {
            _link = null;
            _services.ForEach(s => s.Characteristics.ForEach(c => c.IsUpdating = false));
        }

        class Link : ISimulatedLink
        {
            readonly Adapter _adapter;
            readonly Device _device;

            public Link(Adapter adapter, Device device)
            {
                _adapter = adapter;
                _device = device;
            }

            public bool IsConnected => _device._link == this;

            public void Notify(Guid characteristic, byte[] value)
            {
                if (IsConnected)
                {
                    _device._services.SelectMany(s => s.Characteristics).FirstOrDefault(c => c.Id == characteristic)?.Notified(value);
                }
            }

            public void Lose()
            {
                if (IsConnected)
                {
                    _adapter.Lost(_device);
                }
            }
        }

        public override string ToString() => Name;
    }

    class Service : IService
    {
        public Service(Device device, Guid id, IEnumerable<Guid> characteristics)
        {
            Device = device;
            Id = id;
            Characteristics = characteristics.Select(c => new Characteristic(this, c)).ToList();
        }

        internal List<Characteristic> Characteristics { get; }

        internal Device Device { get; }

        public Guid Id { get; }

        public Task<ICharacteristic> GetCharacteristicAsync(Guid id)
        {
            return Task.FromResult<ICharacteristic>(Characteristics.FirstOrDefault(c => c.Id == id));
        }
    }

    class Characteristic : ICharacteristic
    {
        readonly Service _service;

        public Characteristic(Service service, Guid id)
        {
            _service = service;
            Id = id;
        }

        internal bool IsUpdating { get; set; }

        public Guid Id { get; }

        public byte[] Value { get; private set; } = new byte[0];

        public event EventHandler<CharacteristicUpdatedEventArgs> ValueUpdated;

        public async Task<bool> WriteAsync(byte[] data, CancellationToken cancellationToken = default)
        {
            var device = _service.Device;
            if (device.State != DeviceState.Connected)
            {
                return false;
            }
            await Task.Delay(10, cancellationToken); // on the air
            device.Peripheral.Written(Id, data.ToArray());
            return true;
        }

        public Task StartUpdatesAsync(CancellationToken cancellationToken = default)
        {
            if (_service.Device.State != DeviceState.Connected)
            {
                throw new InvalidOperationException("Device is not connected.");
            }
            IsUpdating = true;
            return Task.CompletedTask;
        }

        public Task StopUpdatesAsync(CancellationToken cancellationToken = default)
        {
            IsUpdating = false;
            return Task.CompletedTask;
        }

        internal void Notified(byte[] value)
        {
            Value = value.ToArray();
            if (IsUpdating)
            {
                ValueUpdated?.Invoke(this, new CharacteristicUpdatedEventArgs(this));
            }
        }
    }
}

namespace Plugin.BLE.Abstractions
{
    public enum DeviceState
    {
        Disconnected,
        Connecting,
        Connected,
        Limited
    }

    public struct ConnectParameters
    {
        public ConnectParameters(bool autoConnect = false, bool forceBleTransport = false)
        {
            AutoConnect = autoConnect;
            ForceBleTransport = forceBleTransport;
        }

        public bool AutoConnect { get; }

        public bool ForceBleTransport { get; }
    }
}

namespace Plugin.BLE.Abstractions.Contracts
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using Plugin.BLE.Abstractions.EventArgs;

    public enum BluetoothState
    {
        Unknown,
        Unavailable,
        Unauthorized,
        TurningOn,
        On,
        TurningOff,
        Off
    }

    public enum ScanMode
    {
        Passive,
        LowPower,
        Balanced,
        LowLatency
    }

    public interface IBluetoothLE
    {
        BluetoothState State { get; }

        bool IsAvailable { get; }

        bool IsOn { get; }

        IAdapter Adapter { get; }
    }

    public interface IAdapter
    {
        bool IsScanning { get; }

        int ScanTimeout { get; set; }

        ScanMode ScanMode { get; set; }

        event EventHandler<DeviceEventArgs> DeviceDiscovered;

        event EventHandler<DeviceErrorEventArgs> DeviceConnectionLost;

        Task StartScanningForDevicesAsync(Guid[] serviceUuids = null, Func<IDevice, bool> deviceFilter = null, bool allowDuplicatesKey = false, CancellationToken cancellationToken = default);

        Task StopScanningForDevicesAsync();

        Task ConnectToDeviceAsync(IDevice device, ConnectParameters connectParameters = default, CancellationToken cancellationToken = default);

        Task<IDevice> ConnectToKnownDeviceAsync(Guid deviceGuid, ConnectParameters connectParameters = default, CancellationToken cancellationToken = default);

        Task DisconnectDeviceAsync(IDevice device);
    }

    public interface IDevice
    {
        Guid Id { get; }

        string Name { get; }

        DeviceState State { get; }

        Task<IService> GetServiceAsync(Guid id, CancellationToken cancellationToken = default);
    }

    public interface IService
    {
        Guid Id { get; }

        Task<ICharacteristic> GetCharacteristicAsync(Guid id);
    }

    public interface ICharacteristic
    {
        Guid Id { get; }

        byte[] Value { get; }

        event EventHandler<CharacteristicUpdatedEventArgs> ValueUpdated;

        Task<bool> WriteAsync(byte[] data, CancellationToken cancellationToken = default);

        Task StartUpdatesAsync(CancellationToken cancellationToken = default);

        Task StopUpdatesAsync(CancellationToken cancellationToken = default);
    }
}

namespace Plugin.BLE.Abstractions.EventArgs
{
    using Plugin.BLE.Abstractions.Contracts;

    public class DeviceEventArgs : System.EventArgs
    {
        public IDevice Device { get; set; }
    }

    public class DeviceErrorEventArgs : DeviceEventArgs
    {
        public string ErrorMessage { get; set; }
    }

    public class CharacteristicUpdatedEventArgs : System.EventArgs
    {
        public CharacteristicUpdatedEventArgs(ICharacteristic characteristic)
        {
            Characteristic = characteristic;
        }

        public ICharacteristic Characteristic { get; set; }
    }
}

namespace Plugin.BLE.Abstractions.Exceptions
{
    using System;

    public class DeviceConnectionException : Exception
    {
        public DeviceConnectionException(Guid deviceId, string deviceName, string message) : base(message)
        {
            DeviceId = deviceId;
            DeviceName = deviceName;
        }

        public Guid DeviceId { get; }

        public string DeviceName { get; }
    }
}
