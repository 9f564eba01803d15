/*
 * Holds the string identifiers for the configurator's connection choices. Each one is the shared
 * prefix plus ".Connection." plus a name, and Connections lists both in a fixed order.
 */
namespace Cyravex.Talnedor.Product.SimaticNetSoftwareConfigurator.Core
{
    using System.Collections.Generic;

    internal struct SimaticNetConstants
    {
        #region ConfiguratorPartPrefix

        private const string SimaticNetPrefix = "SimaticNetSoftwareConfigurator";
        /// <summary>
        /// Order is WithDevice then Individually, so the first entry is
        /// "SimaticNetSoftwareConfigurator.Connection.WithDevice".
        /// </summary>
        public static readonly IEnumerable<string> Connections = new[] { ConnectionTypes.WithDevice, ConnectionTypes.Individually };

        #endregion

        #region Structure

        public struct ConnectionTypes
        {
            private const string ConnectionTypesPrefix = SimaticNetPrefix + ".Connection.";
            public const string WithDevice = ConnectionTypesPrefix + "WithDevice";
            public const string Individually = ConnectionTypesPrefix + "Individually";
        }

        #endregion
    }
}
