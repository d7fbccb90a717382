using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.BLE;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using SelreLix.Core.IO;
using SelreLix.Core.IO.BLE;

namespace SelreLix.IO.Xamarin.BLE
{
    /// <summary>
    /// Scans for Bluetooth LE devices; each one found becomes a <see cref="BLEEndPoint"/> in <see cref="Sessions"/>.
    /// </summary>
    public class BLEDataProducerManager : IDataProducerManager
    {
        public ICollection<IEndPoint> Sessions { get; } = new List<IEndPoint>();

        public bool IsScanning => Adapter.IsScanning;

        public TimeSpan TimeOut { get; set; } = TimeSpan.FromSeconds(10);

        public event EventHandler<SessionUpdateEventArgs> SessionUpdated;

        public event EventHandler ScanTimeoutElapsed;

        static IAdapter Adapter => CrossBluetoothLE.Current.Adapter;

        /// <summary>Starts a scan of <see cref="TimeOut"/>; null when it started, else the reason.</summary>
        public async Task<Exception> StartScanAsync(IEndPoint filter = null)
        {
            try
            {
                if (!CrossBluetoothLE.Current.IsOn)
                    return new InvalidOperationException("蓝牙未开启");
                if (Adapter.IsScanning)
                    await Adapter.StopScanningForDevicesAsync();
                Sessions.Clear();
                Adapter.ScanTimeout = (int)TimeOut.TotalMilliseconds;
                Adapter.DeviceDiscovered -= Adapter_DeviceDiscovered;
                Adapter.DeviceDiscovered += Adapter_DeviceDiscovered;
                var scan = ScanAsync(filter);
                return scan.IsFaulted ? scan.Exception.InnerException : null;
            }
            catch (Exception e)
            {
                return e;
            }
        }

        async Task ScanAsync(IEndPoint filter)
        {
            await Adapter.StartScanningForDevicesAsync(deviceFilter: d => filter == null || d.Name == filter.Name);
            Adapter.DeviceDiscovered -= Adapter_DeviceDiscovered;
            ScanTimeoutElapsed?.Invoke(this, EventArgs.Empty);
        }

        public async Task<Exception> StopScanAsync()
        {
            try
            {
                await Adapter.StopScanningForDevicesAsync();
                return null;
            }
            catch (Exception e)
            {
                return e;
            }
        }

        private void Adapter_DeviceDiscovered(object sender, DeviceEventArgs e)
        {
            var guid = e.Device.Id.ToString();
            if (Sessions.Cast<BLEEndPoint>().Any(s => s.DeviceGuid == guid))
                return;
            Sessions.Add(new BLEEndPoint
            {
                Name = e.Device.Name,
                Title = string.IsNullOrEmpty(e.Device.Name) ? guid : e.Device.Name,
                DeviceGuid = guid,
                MacAddress = MacAddressOf(e.Device.Id)
            });
            SessionUpdated?.Invoke(this, new SessionUpdateEventArgs());
        }

        /// <summary>On Android the device id holds the MAC address in its last 6 bytes.</summary>
        static string MacAddressOf(Guid id)
        {
            var bytes = id.ToByteArray();
            return string.Join(":", bytes.Skip(10).Select(b => b.ToString("X2")));
        }
    }
}
