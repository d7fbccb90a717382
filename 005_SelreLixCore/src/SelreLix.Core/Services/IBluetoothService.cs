/*
 * Contract for checking, opening and closing Bluetooth and asynchronously requesting its
 * permissions.
 */
using System.Threading.Tasks;

namespace SelreLix.Core.Services
{
    public interface IBluetoothService
    {
        bool IsEnabled { get; }

        bool IsOpen { get; }

        bool Open();

        bool Close();

        Task<bool> RequestPermissions();
    }
}
