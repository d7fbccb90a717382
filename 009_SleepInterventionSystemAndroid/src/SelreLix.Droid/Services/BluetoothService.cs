using System.Threading.Tasks;
using Plugin.BLE;
using Plugin.BLE.Abstractions.Contracts;
using SelreLix.Core.Services;

namespace SelreLix.Droid.Services
{
    /// <summary>
    /// 手机蓝牙状态
    /// </summary>
    public class BluetoothService : IBluetoothService
    {
        public bool IsEnabled => CrossBluetoothLE.Current.IsAvailable;

        public bool IsOpen => CrossBluetoothLE.Current.State == BluetoothState.On;

        public bool Open() => IsOpen;

        public bool Close() => !IsOpen;

        public Task<bool> RequestPermissions() => Task.FromResult(IsEnabled);
    }
}
