/*
 * Converts between numeric region codes and their text descriptions, using two fixed tables: city
 * codes 11 and 12 and village codes 21 to 24. GetAddress takes either a code or a description and
 * returns the description, while GetAddressCode turns a description back into its code as text.
 * Both search the city table before the village table, and both return string.Empty for input
 * found in neither table.
 */
using System.Collections.Generic;

namespace SleepInterventionSystem.Helpers
{
    /// <summary>
    /// 地址助手
    /// </summary>
    public static class AddressHelper
    {
        /// <summary>
        /// 城市列表
        /// </summary>
        public static Dictionary<int, string> AddressCity = new Dictionary<int, string>()
        {
            { 11, "大城市" },
            { 12, "中小城市" }
        };

        /// <summary>
        /// 农村列表
        /// </summary>
        public static Dictionary<int, string> AddressVillage = new Dictionary<int, string>()
        {
            { 21, "一类农村" },
            { 22, "二类农村" },
            { 23, "三类农村" },
            { 24, "四类农村" }
        };

        /// <summary>
        /// 从Key-Value获取地址描述
        /// </summary>
        public static string GetAddress(string address)
        {
            // Numeric input is looked up by key. int.TryParse accepts forms such as "011" or "
            // 11", so both resolve like "11", while a number such as "13" that is in neither table
            // yields string.Empty.
            if (int.TryParse(address, out int addressCode))
            {
                if (AddressCity.ContainsKey(addressCode))
                {
                    return AddressCity[addressCode];
                }
                else if (AddressVillage.ContainsKey(addressCode))
                {
                    return AddressVillage[addressCode];
                }
                else
                {
                    return string.Empty;
                }
            }
            else
            {
                // Non-numeric input, null included, is echoed back only when it exactly equals a
                // stored description (ordinal, case-sensitive comparison); anything else yields
                // string.Empty.
                if (AddressCity.ContainsValue(address))
                {
                    return address;
                }

                if (AddressVillage.ContainsValue(address))
                {
                    return address;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// 从地址描述获取Key-Value
        /// </summary>
        public static string GetAddressCode(string address)
        {
            // Each table is scanned once by ContainsValue and again by the foreach to find the
            // matching key. For example, the second city entry gives "12".
            if (AddressCity.ContainsValue(address))
            {
                foreach (var addressPair in AddressCity)
                {
                    if (addressPair.Value == address)
                        return addressPair.Key.ToString();
                }
            }

            if (AddressVillage.ContainsValue(address))
            {
                foreach (var addressPair in AddressVillage)
                {
                    if (addressPair.Value == address)
                        return addressPair.Key.ToString();
                }
            }

            return string.Empty;
        }
    }
}
