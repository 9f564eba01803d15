/*
 * Names the ident plant configurator's selection-model root, its result and start pages, and a
 * group of old keys.
 */
using System.Collections.Generic;

namespace Cyravex.Talnedor.Product.IdentConfigurator.IdentPlantConfigurator
{
    public struct IdentPlantStructureNames
    {
        /// <summary>
        /// The value is "IdentPlant", shorter than the "IdentPlantConfigurator" prefix that
        /// IdentPlantConstants uses for resource keys.
        /// </summary>
        public const string RootName = "IdentPlant";

        public struct ResultPage
        {
            public const string Name = "ResultPage";
        }
        public struct StartPage
        {
            public const string Name = "StartPage";
            public const string IdentificationType = "IdentificationType";
        }

        public struct OldKeys
        {
            public const string CommunicationType = "CommunicationType";
            public const string IoLinkMasterModuleMlfb = "IoLinkMasterModuleMlfb";
            public const string DirectSwitchConnection = "DirectSwitchConnection";

            /// <summary>
            /// Yields the three old key names in declaration order.
            /// </summary>
            public static IEnumerable<string> All
            {
                get
                {
                    yield return CommunicationType;
                    yield return IoLinkMasterModuleMlfb;
                    yield return DirectSwitchConnection;
                }
            }
        }
    }
}
