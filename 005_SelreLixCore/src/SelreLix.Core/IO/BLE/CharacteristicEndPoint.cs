using System;

namespace SelreLix.Core.IO.BLE
{
    public class CharacteristicEndPoint
    {
        public Guid ServiceGuid { get; set; }

        public Guid CharacteristicGuid { get; set; }
    }
}
