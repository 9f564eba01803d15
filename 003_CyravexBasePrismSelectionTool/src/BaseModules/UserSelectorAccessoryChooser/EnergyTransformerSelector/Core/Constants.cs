/*
 * Holds the option ids of the energy transformer selector, grouped by the choice they belong to:
 * connection type, whether a transformer is enabled, and secondary current. Each id is a literal
 * of the form prefix, group and option joined by dots.
 */
namespace Cyravex.Base.Prism.SelectionTool.BaseModules.UserSelectorAccessoryChooser.EnergyTransformerSelector.Core
{
    public struct Constants
    {
        #region constants

        /// <summary>
        /// The ids below repeat this text as literals rather than being built from it, so changing
        /// MainPrefix leaves them unchanged.
        /// </summary>
        public const string MainPrefix = "EnergyTransformerSelector";

        #endregion

        #region structur descriptions

        public struct ConnectionType
        {
            #region constants

            public const string OnePhase = "EnergyTransformerSelector.ConnectionType.OnePhase";
            public const string ThreePhase = "EnergyTransformerSelector.ConnectionType.ThreePhase";
            public const string ThreeInOne = "EnergyTransformerSelector.ConnectionType.ThreeInOne";

            #endregion
        }

        public struct EnergyTransformerEnable
        {
            #region constants

            public const string Yes = "EnergyTransformerSelector.EnergyTransformerEnable.Yes";
            public const string No = "EnergyTransformerSelector.EnergyTransformerEnable.No";

            #endregion
        }

        public struct SecondaryCurrent
        {
            #region constants

            /// <summary>
            /// These two ids end in the current value itself, 1 or 5, instead of a word.
            /// </summary>
            public const string One = "EnergyTransformerSelector.SecondaryCurrent.1";
            public const string Five = "EnergyTransformerSelector.SecondaryCurrent.5";

            /// <summary>
            /// A third choice next to the two fixed currents, for when neither 1 nor 5 is required.
            /// </summary>
            public const string NoMatter = "EnergyTransformerSelector.SecondaryCurrent.NoMatter";

            #endregion
        }

        #endregion
    }
}
