using System.Collections.Generic;

namespace SelreLix.Core.IO.BLE
{
    /// <summary>
    /// A Bluetooth LE device: its id (DeviceGuid), MAC address and the characteristics to notify on and write to.
    /// </summary>
    public class BLEEndPoint : IEndPoint
    {
        public string Title { get; set; }

        public string Name { get; set; }

        public string DeviceGuid { get; set; }

        public string MacAddress { get; set; }

        public List<CharacteristicEndPoint> NotifyCharacteristicEndPoint { get; set; }

        public List<CharacteristicEndPoint> WriteCharacteristicEndPoint { get; set; }

        public List<CharacteristicEndPoint> ServiceUUIDEndPoint { get; set; }

        public bool IsEquals(IEndPoint endPoint)
        {
            return endPoint is BLEEndPoint ble && ble.DeviceGuid == DeviceGuid;
        }
    }
}
