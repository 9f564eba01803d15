/*
 * Builds string keys for the system configurator by joining the system root name and a
 * dot-separated suffix, so every key starts with "IwlanSystemConfigurator.".
 */
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator
{
    public static class Constants
    {
        public const string IwlanSystemConfiguratorPrefix = IwlanStructureNames.RootNameSystemConfigurator;
        public const string DefaultProjectNameId = IwlanSystemConfiguratorPrefix + ".ProjectNameId";
        public const string RootProjectNameId = IwlanSystemConfiguratorPrefix + ".RootProjectNameId";

        public struct ErrorMessages
        {
            /// <summary>
            /// The trailing dot lets names be appended directly, e.g. CalculationError becomes
            /// "IwlanSystemConfigurator.ErrorMessage.CalculationError".
            /// </summary>
            private const string ErrorMessagePrefix = IwlanSystemConfiguratorPrefix + ".ErrorMessage.";
            public const string CalculationError = ErrorMessagePrefix + "CalculationError";
        }
    }
}
