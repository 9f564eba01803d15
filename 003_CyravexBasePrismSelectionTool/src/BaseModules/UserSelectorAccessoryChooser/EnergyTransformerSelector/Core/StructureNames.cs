/*
 * Names the structure elements of the energy transformer selector: the base unit, the first page,
 * the selector itself, and its fields for currents, connection type, cable length, cable
 * diameters, measurement accuracy and the MLFB.
 */
namespace Cyravex.Base.Prism.SelectionTool.BaseModules.UserSelectorAccessoryChooser.EnergyTransformerSelector.Core
{
    public struct StructureNames
    {
        #region constants

        public const string BaseUnit = "BaseUnit";

        public const string FirstPage = "FirstPage";

        public const string EnergyTransformerSelector = "EnergyTransformerSelector";
        public const string EnergyTransformerEnable = "EnergyTransformerEnable";

        public const string PrimaryCurrent = "PrimaryCurrent";

        /// <summary>
        /// These names match the middle part of the ids in Constants. For example,
        /// EnergyTransformerSelector.SecondaryCurrent.1 joins EnergyTransformerSelector,
        /// SecondaryCurrent and the value 1.
        /// </summary>
        public const string SecondaryCurrent = "SecondaryCurrent";

        public const string ConnectionType = "ConnectionType";

        public const string CableLength = "CableLength";

        public const string MeasurementAccuracy = "MeasurementAccuracy";

        public const string SecondaryCableDiameter = "SecondaryCableDiameter";

        public const string PrimaryCableDiameter = "PrimaryCableDiameter";

        public const string EnergyTransformerMlfb = "EnergyTransformerMlfb";

        #endregion
    }
}
