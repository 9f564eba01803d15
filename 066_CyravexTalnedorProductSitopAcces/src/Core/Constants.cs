/*
 * Holds fixed limits, the icon resource path and the localization keys for the configurator. The
 * keys are built from one prefix, so each reads "SitopAccessoryConfigurator.<suffix>".
 */
using System.Collections.Generic;

namespace Cyravex.Talnedor.Product.SitopAccessoryConfigurator.Core
{
    public static class Constants
    {
        public const int MinCurrentDistributionCount = 0;
        public const int MaxModulesCount = 999;
        public const int MinModulesCount = 0;

        public const string ConfiguratorIconPath = "/Product.SitopAccessoryConfigurator;component/Configurator/Views/Icons/";

        public const string ConfiguratorPrefix = "SitopAccessoryConfigurator";
        public const string AntennaPopupName = ConfiguratorPrefix + ".AntennaPopupName";
        public const string AdviceText = ConfiguratorPrefix + ".Selectivity.Advice";

        public const string SelectivityImage = "SitopSelectivityModules";
        public const string RedundancyImage = "SitopRedundanceModules";

        /// <summary>
        /// These key values equal the literal strings that SitopAccessoryRepairer compares against
        /// and writes into user selections, so a change here must be matched there.
        /// </summary>
        public struct Monitoring
        {
            private const string Prefix = ConfiguratorPrefix + ".Selectivity.";

            public const string SingleChannel = Prefix + "SingleChannel";
            public const string SumChannel = Prefix + "SumChannel";
            public const string MixChannel = Prefix + "MixChannel";
        }

        public static IEnumerable<string> MonitoringValues = new[]
            {
                Monitoring.SingleChannel,
                Monitoring.SumChannel,
                Monitoring.MixChannel
            };

        /// <summary>
        /// The Siplus list offers only the single-channel monitoring option, a subset of
        /// MonitoringValues.
        /// </summary>
        public static IEnumerable<string> MonitoringValuesSiplus = new[]
            {
                Monitoring.SingleChannel
            };
    }
}
