using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Plugin.BLE;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using SelreLix.Core.Codec;
using SelreLix.Core.IO;
using SelreLix.Core.IO.BLE;

namespace SelreLix.IO.Xamarin.BLE
{
    /// <summary>
    /// Data from a Bluetooth LE device: connects to <see cref="EndPoint"/>, decodes the notifications of its notify
    /// characteristic into <see cref="DataReceived"/> events and writes encoded data to its write characteristic.
    /// </summary>
    public class BLEDataProducer : IDataProducer, INotifyPropertyChanged
    {
        private readonly List<IDataDecoder> _decoders = new List<IDataDecoder>();
        private readonly List<IDataEncoder> _encoders = new List<IDataEncoder>();
        private IDevice _device;
        private ICharacteristic _notify;
        private ICharacteristic _write;
        private DataProducerState _state = DataProducerState.Disconnected;
        private bool _closing;

        public BLEDataProducer(IEndPoint endPoint, IDataDecoder decoder)
        {
            EndPoint = endPoint;
            AddDecoder(decoder);
        }

        public BLEDataProducer(IEndPoint endPoint, IDataDecoder decoder, IDataEncoder encoder) : this(endPoint, decoder)
        {
            AddEncoder(encoder);
        }

        public IEndPoint EndPoint { get; set; }

        public DataProducerState State
        {
            get => _state;
            private set
            {
                if (_state == value)
                    return;
                _state = value;
                StateChanged?.Invoke(this, new DataProducerStateChangedEventArgs());
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(State)));
            }
        }

        public TimeSpan TimeOut { get; set; } = TimeSpan.FromSeconds(10);

        public bool AutoReconnect { get; set; } = true;

        public TimeSpan ReconnectInterval { get; set; } = TimeSpan.FromSeconds(3);

        public int MaxReconnectTime { get; set; } = 3;

        public event EventHandler Opened;

        public event EventHandler Closed;

        public event DataReceivedEventHandler DataReceived;

        public event DataProducerStateChangedEventHandler StateChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler<IoExceptionEventArgs> ExceptionCaught;

        static IAdapter Adapter => CrossBluetoothLE.Current.Adapter;

        public void AddDecoder(IDataDecoder dataDecoder)
        {
            if (dataDecoder != null)
                _decoders.Add(dataDecoder);
        }

        public void AddEncoder(IDataEncoder dataEncoder)
        {
            if (dataEncoder != null)
                _encoders.Add(dataEncoder);
        }

        public void Reset(IEndPoint endPoint)
        {
            EndPoint = endPoint;
        }

        public async Task<bool> Open()
        {
            if (State == DataProducerState.Connected)
                return true;
            var ble = EndPoint as BLEEndPoint;
            if (ble == null || !Guid.TryParse(ble.DeviceGuid, out var guid))
                return false;
            _closing = false;
            State = DataProducerState.Connecting;
            try
            {
                _device = await Adapter.ConnectToKnownDeviceAsync(guid);
                _notify = await CharacteristicOf(ble.NotifyCharacteristicEndPoint);
                _write = await CharacteristicOf(ble.WriteCharacteristicEndPoint);
                if (_notify != null)
                {
                    _notify.ValueUpdated += Notify_ValueUpdated;
                    await _notify.StartUpdatesAsync();
                }
                Adapter.DeviceConnectionLost -= Adapter_DeviceConnectionLost;
                Adapter.DeviceConnectionLost += Adapter_DeviceConnectionLost;
                State = DataProducerState.Connected;
                Opened?.Invoke(this, EventArgs.Empty);
                return true;
            }
            catch (Exception)
            {
                if (_notify != null)
                    _notify.ValueUpdated -= Notify_ValueUpdated;
                if (_device != null)
                    await Adapter.DisconnectDeviceAsync(_device);
                _device = null;
                ExceptionCaught?.Invoke(this, new IoExceptionEventArgs());
                State = DataProducerState.Disconnected;
                return false;
            }
        }

        async Task<ICharacteristic> CharacteristicOf(List<CharacteristicEndPoint> endPoints)
        {
            var endPoint = endPoints?.FirstOrDefault();
            if (endPoint == null)
                return null;
            var service = await _device.GetServiceAsync(endPoint.ServiceGuid);
            return service == null ? null : await service.GetCharacteristicAsync(endPoint.CharacteristicGuid);
        }

        public async void Reconnect()
        {
            for (int i = 0; i < MaxReconnectTime && !_closing && State != DataProducerState.Connected; i++)
            {
                await Task.Delay(ReconnectInterval);
                if (!_closing)
                    await Open();
            }
        }

        public async Task<bool> Close()
        {
            _closing = true;
            Adapter.DeviceConnectionLost -= Adapter_DeviceConnectionLost;
            if (_device == null)
                return true;
            State = DataProducerState.Disconnecting;
            try
            {
                if (_notify != null)
                {
                    _notify.ValueUpdated -= Notify_ValueUpdated;
                    await _notify.StopUpdatesAsync();
                }
                await Adapter.DisconnectDeviceAsync(_device);
            }
            catch (Exception)
            {
                ExceptionCaught?.Invoke(this, new IoExceptionEventArgs());
            }
            _device = null;
            State = DataProducerState.Disconnected;
            Closed?.Invoke(this, EventArgs.Empty);
            return true;
        }

        public async Task Send(IEncodeData data)
        {
            var bytes = _encoders.Count > 0 ? _encoders[0].EncodeToByte(data) : data?.ToBytes();
            if (_write != null && bytes != null && State == DataProducerState.Connected)
                await _write.WriteAsync(bytes);
        }

        private void Notify_ValueUpdated(object sender, CharacteristicUpdatedEventArgs e)
        {
            var bytes = e.Characteristic.Value;
            foreach (var decoder in _decoders)
            {
                for (var data = decoder.Decode(bytes); data != null; data = decoder.Decode(new byte[0]))
                    DataReceived?.Invoke(this, new DataReceivedEventArgs(data));
            }
        }

        private void Adapter_DeviceConnectionLost(object sender, DeviceErrorEventArgs e)
        {
            if (_device == null || e.Device.Id != _device.Id)
                return;
            State = DataProducerState.Disconnected;
            Closed?.Invoke(this, EventArgs.Empty);
            if (AutoReconnect && !_closing)
                Reconnect();
        }
    }
}
