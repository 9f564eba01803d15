/*
 * Holds fixed strings and lookup tables for the product configurators. Most dictionaries map a
 * MallProductsConfigurator key to a resource text ID, a configurator name or a kmat string. Drives
 * and Motors share DTC entries in most tables, and MoldedCaseCircuitBreakers3Va and
 * OpenPowerSwitches3Wl share MCCB3V or 3VA entries, so each pair shows the same text unless its
 * values are split. All tables are built once at type initialization and use the default
 * case-sensitive string comparer.
 */
using System.Collections.Generic;
using Cyravex.Talnedor.Product.MallProductsConfigurator.Resources;
using MallProductsResources = Cyravex.Talnedor.Product.MallProductsConfigurator.Resources.MallProductsResources;

namespace Cyravex.Talnedor.Product.MallProductsConfigurator.Core
{
    public static class Constants
    {
        /// <summary>
        /// Name of the appSettings key, not the URL itself.
        /// </summary>
        public const string BaseUrlAppSettings = "BaseUrl";
        /// <summary>
        /// A relative path with a query string and no scheme or host of its own.
        /// </summary>
        public const string AbortUrl = "logout.logout?returnurl&appAbort";
        /// <summary>
        /// Both values use the same DTC. prefix as the Drives and Motors text IDs below.
        /// </summary>
        public const string ConfigComplete = "DTC.ConfigComplete";
        public const string ConfigIncomplete = "DTC.ConfigIncomplete";

        /// <summary>
        /// Its single entry is taken from Kmat.SiriusAct, so it stays equal to the
        /// SiriusActConfigurator value in DeviceTypeKmat. Readonly fixes only the array reference,
        /// so its elements can still be reassigned at run time.
        /// </summary>
        public static readonly string[] KmatWithListResponse =
        {
            Kmat.SiriusAct
        };

        /// <summary>
        /// Every six-entry table lists the same six keys in varying order, and the order has no
        /// effect on lookups. If two MallProductsConfigurator keys ever had equal values, the
        /// initializer would throw and type initialization of Constants would fail.
        /// </summary>
        public static readonly Dictionary<string, string> DeviceTypeHeaderTextId = new Dictionary<string, string>
        {
            {MallProductsConfigurator.Drives, "DTC.Header"},
            {MallProductsConfigurator.Motors, "DTC.Header"},
            {MallProductsConfigurator.MoldedCaseCircuitBreakers3Va, "MCCB3V.Header"},
            {MallProductsConfigurator.SitopSystem, "SitopConfigurator.Header"},
            {MallProductsConfigurator.SiriusActConfigurator, "SiriusActConfigurator.Header"},
            {MallProductsConfigurator.OpenPowerSwitches3Wl, "MCCB3V.Header"}
        };

        /// <summary>
        /// SitopSystem uses SitopConfigurator.AboutSitopConfig here, not the .AboutConfig suffix
        /// that the SiriusAct and MCCB3V entries use.
        /// </summary>
        public static readonly Dictionary<string, string> DeviceTypeAboutConfigTextId = new Dictionary<string, string>
        {
            {MallProductsConfigurator.Drives, "DTC.AboutDtConfig"},
            {MallProductsConfigurator.Motors, "DTC.AboutDtConfig"},
            {MallProductsConfigurator.MoldedCaseCircuitBreakers3Va, "MCCB3V.AboutConfig"},
            {MallProductsConfigurator.SitopSystem, "SitopConfigurator.AboutSitopConfig"},
            {MallProductsConfigurator.SiriusActConfigurator, "SiriusActConfigurator.AboutConfig"},
            {MallProductsConfigurator.OpenPowerSwitches3Wl, "MCCB3V.AboutConfig"}
        };

        public static readonly Dictionary<string, string> DeviceTypeStartConfigTextId = new Dictionary<string, string>
        {
            {MallProductsConfigurator.Drives, "DTC.StartDtConfig"},
            {MallProductsConfigurator.Motors, "DTC.StartDtConfig"},
            {MallProductsConfigurator.MoldedCaseCircuitBreakers3Va, "MCCB3V.StartConfig"},
            {MallProductsConfigurator.OpenPowerSwitches3Wl, "MCCB3V.StartConfig"},
            {MallProductsConfigurator.SitopSystem, "SitopConfigurator.StartSitopConfig"},
            {MallProductsConfigurator.SiriusActConfigurator, "SiriusActConfigurator.StartConfig"}
        };

        public static readonly Dictionary<string, string> DeviceTypeOnlyWithInternetTextId = new Dictionary<string, string>
        {
            {MallProductsConfigurator.Drives, "DTC.OnlyWithInternet"},
            {MallProductsConfigurator.Motors, "DTC.OnlyWithInternet"},
            {MallProductsConfigurator.MoldedCaseCircuitBreakers3Va, "MCCB3V.OnlyWithInternet"},
            {MallProductsConfigurator.SitopSystem, "SitopConfigurator.OnlyWithInternet"},
            {MallProductsConfigurator.OpenPowerSwitches3Wl, "MCCB3V.OnlyWithInternet"},
            {MallProductsConfigurator.SiriusActConfigurator, "SiriusActConfigurator.OnlyWithInternet"}
        };

        /// <summary>
        /// Values are configurator names rather than text IDs: Drives and Motors both resolve to
        /// DtConfigurator, and MoldedCaseCircuitBreakers3Va and OpenPowerSwitches3Wl both resolve
        /// to 3VAConfigurator.
        /// </summary>
        public static readonly Dictionary<string, string> DeviceTypeConfiguratorNames = new Dictionary<string, string>
        {
            {MallProductsConfigurator.Drives, "DtConfigurator"},
            {MallProductsConfigurator.Motors, "DtConfigurator"},
            {MallProductsConfigurator.MoldedCaseCircuitBreakers3Va, "3VAConfigurator"},
            {MallProductsConfigurator.SiriusActConfigurator, "SiriusActConfigurator"},
            {MallProductsConfigurator.SitopSystem, "SitopConfigurator"},
            {MallProductsConfigurator.OpenPowerSwitches3Wl, "3VAConfigurator"}
        };

        /// <summary>
        /// Unlike in the text tables, Drives and Motors differ here (PSM_DTU versus MPSM). Both
        /// MoldedCaseCircuitBreakers3Va and OpenPowerSwitches3Wl map to 3VA, so this map cannot be
        /// reversed to give one device type per kmat.
        /// </summary>
        public static readonly Dictionary<string, string> DeviceTypeKmat = new Dictionary<string, string>
        {
            {MallProductsConfigurator.Drives, "PSM_DTU"},
            {MallProductsConfigurator.Motors, "MPSM"},
            {MallProductsConfigurator.MoldedCaseCircuitBreakers3Va, "3VA"},
            {MallProductsConfigurator.SitopSystem, "SITOP"},
            {MallProductsConfigurator.SiriusActConfigurator, Kmat.SiriusAct},
            {MallProductsConfigurator.OpenPowerSwitches3Wl, "3VA"}
        };

        /// <summary>
        /// It has only three keys, so an indexer lookup for Drives, Motors or SiriusActConfigurator
        /// throws KeyNotFoundException, and callers need TryGetValue or ContainsKey. Values come
        /// from the MallProductsResources class and are not text IDs.
        /// </summary>
        public static readonly Dictionary<string, string> DeviceTypeResources = new Dictionary<string, string>
        {
            {MallProductsConfigurator.MoldedCaseCircuitBreakers3Va, MallProductsResources.PowerdistributionHtml},
            {MallProductsConfigurator.OpenPowerSwitches3Wl, MallProductsResources.PowerdistributionHtml},
            {MallProductsConfigurator.SitopSystem, MallProductsResources.NewSitopFromKmatHtml}
        };

        /// <summary>
        /// Here Drives and Motors get separate descriptions. OpenPowerSwitches3Wl reuses the
        /// MoldedCaseCircuitBreakers3Va description, and SitopSystem uses a Sitop. prefix instead
        /// of SitopConfigurator.
        /// </summary>
        public static readonly Dictionary<string, string> DeviceTypeDefaultText = new Dictionary<string, string>
        {
            {MallProductsConfigurator.Drives, "DT.DrivesDescription"},
            {MallProductsConfigurator.Motors, "DT.MotorsDescription"},
            {MallProductsConfigurator.MoldedCaseCircuitBreakers3Va, "MoldedCaseCircuitBreakers3Va.Description"},
            {MallProductsConfigurator.SiriusActConfigurator, "SiriusActConfigurator.Description"},
            {MallProductsConfigurator.SitopSystem, "Sitop.Description"},
            {MallProductsConfigurator.OpenPowerSwitches3Wl, "MoldedCaseCircuitBreakers3Va.Description"}
        };

        /// <summary>
        /// Text IDs end in Text.ErrorHappenedText, and the next table holds the matching header ID
        /// for the same key.
        /// </summary>
        public static readonly Dictionary<string, string> DeviceTypeErrorBoxTextId = new Dictionary<string, string>
        {
            {MallProductsConfigurator.Drives, "DTC.Text.ErrorHappenedText"},
            {MallProductsConfigurator.Motors, "DTC.Text.ErrorHappenedText"},
            {MallProductsConfigurator.MoldedCaseCircuitBreakers3Va, "MCCB3V.Text.ErrorHappenedText"},
            {MallProductsConfigurator.OpenPowerSwitches3Wl, "MCCB3V.Text.ErrorHappenedText"},
            {MallProductsConfigurator.SitopSystem, "SitopConfigurator.Text.ErrorHappenedText"},
            {MallProductsConfigurator.SiriusActConfigurator, "SiriusActConfigurator.Text.ErrorHappenedText"}
        };

        public static readonly Dictionary<string, string> DeviceTypeErrorHeaderTextId = new Dictionary<string, string>
        {
            {MallProductsConfigurator.Drives, "DTC.Text.ErrorHappenedHeader"},
            {MallProductsConfigurator.Motors, "DTC.Text.ErrorHappenedHeader"},
            {MallProductsConfigurator.MoldedCaseCircuitBreakers3Va, "MCCB3V.Text.ErrorHappenedHeader"},
            {MallProductsConfigurator.OpenPowerSwitches3Wl, "MCCB3V.Text.ErrorHappenedHeader"},
            {MallProductsConfigurator.SitopSystem, "SitopConfigurator.Text.ErrorHappenedHeader"},
            {MallProductsConfigurator.SiriusActConfigurator, "SiriusActConfigurator.Text.ErrorHappenedHeader"}
        };

        /// <summary>
        /// Pairs with DeviceTypeConnectionFailedHeaderId, so a new device type needs an entry in
        /// both tables.
        /// </summary>
        public static readonly Dictionary<string, string> DeviceTypeConnectionFailedErrorTextId = new Dictionary<string, string>
        {
            {MallProductsConfigurator.Drives, "DTC.Connection.FailedMessage"},
            {MallProductsConfigurator.Motors, "DTC.Connection.FailedMessage"},
            {MallProductsConfigurator.MoldedCaseCircuitBreakers3Va, "MCCB3V.Connection.FailedMessage"},
            {MallProductsConfigurator.SitopSystem, "SitopConfigurator.Connection.FailedMessage"},
            {MallProductsConfigurator.OpenPowerSwitches3Wl, "MCCB3V.Connection.FailedMessage"},
            {MallProductsConfigurator.SiriusActConfigurator, "SiriusActConfigurator.Connection.FailedMessage"}
        };

        public static readonly Dictionary<string, string> DeviceTypeConnectionFailedHeaderId = new Dictionary<string, string>
        {
            {MallProductsConfigurator.Drives, "DTC.Connection.FailedHeader"},
            {MallProductsConfigurator.Motors, "DTC.Connection.FailedHeader"},
            {MallProductsConfigurator.MoldedCaseCircuitBreakers3Va, "MCCB3V.Connection.FailedHeader"},
            {MallProductsConfigurator.SitopSystem, "SitopConfigurator.Connection.FailedHeader"},
            {MallProductsConfigurator.OpenPowerSwitches3Wl, "MCCB3V.Connection.FailedHeader"},
            {MallProductsConfigurator.SiriusActConfigurator, "SiriusActConfigurator.Connection.FailedHeader"}
        };

        /// <summary>
        /// Serves only as a holder for constants and has no instance members.
        /// </summary>
        public struct Kmat
        {
            /// <summary>
            /// Both KmatWithListResponse and DeviceTypeKmat reference this value, so changing it
            /// updates both.
            /// </summary>
            public const string SiriusAct = "3SU1";
        }
    }
}
