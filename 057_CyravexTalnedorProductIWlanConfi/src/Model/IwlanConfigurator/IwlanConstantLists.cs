/*
 * Holds the fixed value lists of the IWLAN configurator. Most are resource-string keys for
 * selectable options, grouped into nested structs for access points, antennas and clients. There
 * are also a few lists of article numbers and a culture-to-country table. The structs carry only
 * static members and serve as containers for them.
 */
using System.Collections.Generic;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator
{
    /// <summary>
    ///     Contains for IwlanConfigurator all lists with corresponding consts
    ///     and names of resource strings.
    /// </summary>
    public struct IwlanConstantLists
    {
        /// <summary>
        /// This is an expression-bodied property, so every read builds a new list of seven pairs,
        /// each mapping a two-letter culture code to a country name, for example "de" to "Germany".
        /// Changes a caller makes to one result do not reach the next read.
        /// </summary>
        public static IEnumerable<KeyValuePair<string, string>> CultureCountryMapping =>
            new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("de", "Germany"),
                new KeyValuePair<string, string>("en", "United Kingdom"),
                new KeyValuePair<string, string>("es", "Spain"),
                new KeyValuePair<string, string>("fr", "France"),
                new KeyValuePair<string, string>("it", "Italy"),
                new KeyValuePair<string, string>("ru", "Russia"),
                new KeyValuePair<string, string>("zh", "China")
            };

        /// <summary>
        /// readonly fixes only the array reference. The elements of this array and the other arrays
        /// stay writable, and any change is seen by every reader.
        /// </summary>
        public static readonly string[] AntennaFrequency =
        {
            "IwlanConfigurator.Frequency.Frequency24",
            "IwlanConfigurator.Frequency.Frequency50"
        };

        /// <summary>
        /// Length03 comes first here, ahead of the ascending 01, 02, 05, 10 entries. The
        /// cable-length lists below are all subsets of this one.
        /// </summary>
        public static readonly string[] CableLengths =
        {
            "IwlanConfigurator.CableLength.Length03",
            "IwlanConfigurator.CableLength.Length01",
            "IwlanConfigurator.CableLength.Length02",
            "IwlanConfigurator.CableLength.Length05",
            "IwlanConfigurator.CableLength.Length10"
        };

        public static readonly string[] CableLengthsWithout03 =
        {
            "IwlanConfigurator.CableLength.Length01",
            "IwlanConfigurator.CableLength.Length02",
            "IwlanConfigurator.CableLength.Length05",
            "IwlanConfigurator.CableLength.Length10"
        };

        /// <summary>
        /// Drops both Length03 and Length10, leaving three entries.
        /// </summary>
        public static readonly string[] CableLengthsRail =
{
            "IwlanConfigurator.CableLength.Length01",
            "IwlanConfigurator.CableLength.Length02",
            "IwlanConfigurator.CableLength.Length05"
        };

        public static readonly string[] CableLengthOnly01 =
{
            "IwlanConfigurator.CableLength.Length01"
        };

        public struct AccessPoint
        {
            public static readonly string[] RCoaxInjectPosition =
            {
                "IwlanConfigurator.AccessPointSelector.RCoaxInjectPosition.Center",
                "IwlanConfigurator.AccessPointSelector.RCoaxInjectPosition.End"
            };

            public static readonly string[] Placement =
            {
                "IwlanConfigurator.Placement.Cabinet",
                "IwlanConfigurator.Placement.Indoor",
                "IwlanConfigurator.Placement.Outdoor"
            };

            public static readonly string[] CableType =
            {
                "IwlanConfigurator.AccessPointSelector.CableType.Cu",
                "IwlanConfigurator.AccessPointSelector.CableType.Fo"
            };

            /// <summary>
            /// Unlike the resource keys elsewhere, these entries and the key-plug lists hold
            /// article numbers as plain strings.
            /// </summary>
            public static readonly string[] SfpPortsList =
            {
                "6GK5992-1AL00-8AA0",
                "6GK5992-1AM00-8AA0",
                "6GK5992-1AN00-8AA0",
                "6GK5992-1AP00-8AA0"
            };

            /// <summary>
            /// The second entry, 6GK5907-8PA00, is shared with KeyPlugListClient; only the first
            /// entry differs between the two lists.
            /// </summary>
            public static readonly string[] KeyPlugListAccessPoint =
            {
                "6GK5907-0PA00",
                "6GK5907-8PA00"
            };

            public static readonly string[] KeyPlugListClient =
            {
                "6GK5907-4PA00",
                "6GK5907-8PA00"
            };

            /// <summary>
            /// Three plug options, starting with the None key.
            /// </summary>
            public static readonly string[] DevicePlugList =
{
                "IwlanConfigurator.DeviceAccessory.DevicePlugOption.None",
                "IwlanConfigurator.DeviceAccessory.DevicePlugOption.CPlug",
                "IwlanConfigurator.DeviceAccessory.DevicePlugOption.KeyPlug"
            };
        }

        public struct Antenna
        {
            /// <summary>
            /// Two antenna cable article numbers as plain strings.
            /// </summary>
            public static readonly string[] AntennaCables =
            {
                "6XV1875-2A",
                "6XV1875-2D"
            };

            /// <summary>
            /// Remote and Direct are the two montage-type keys; MontagePlacements and
            /// Characteristics below each hold three keys.
            /// </summary>
            public static readonly string[] MontageTypes =
            {
                "IwlanConfigurator.AntennaSelector.MontageType.Remote",
                "IwlanConfigurator.AntennaSelector.MontageType.Direct"
            };

            public static readonly string[] MontagePlacements =
            {
                "IwlanConfigurator.AntennaSelector.MontagePlacement.VehicleCeiling",
                "IwlanConfigurator.AntennaSelector.MontagePlacement.Mast",
                "IwlanConfigurator.AntennaSelector.MontagePlacement.Wall"
            };

            public static readonly string[] Characteristics =
            {
                "IwlanConfigurator.AntennaSelector.Characteristic.Directional",
                "IwlanConfigurator.AntennaSelector.Characteristic.Omnidirectional",
                "IwlanConfigurator.AntennaSelector.Characteristic.Sector"
            };
        }

        public struct Client
        {
            /// <summary>
            /// Holds the same three placement keys as AccessPoint.Placement, in the same order, but
            /// as a separate array, so changing one does not change the other.
            /// </summary>
            public static readonly string[] Placement =
            {
                "IwlanConfigurator.Placement.Cabinet",
                "IwlanConfigurator.Placement.Indoor",
                "IwlanConfigurator.Placement.Outdoor"
            };
        }
    }
}
