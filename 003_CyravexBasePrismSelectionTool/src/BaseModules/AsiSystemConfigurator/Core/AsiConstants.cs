/*
 * Holds text constants for the Asi configurator. Every key is built at compile time from the
 * shared AsiConfiguratorPrefix, so changing that prefix changes every dependent value.
 */
namespace Cyravex.Base.Prism.SelectionTool.BaseModules.AsiSystemConfigurator.Core
{
  internal struct AsiConstants
  {
    #region Public Fields
    public const string AsiConfiguratorPrefix = "AsiConfigurator";
    #endregion Public Fields

    #region Nested Types
    public struct AsiDataCouplingTypes
    {
      #region Private Fields
      /// <summary>
      /// This resolves to "AsiConfigurator.DataCouplingType.", so None becomes
      /// "AsiConfigurator.DataCouplingType.None".
      /// </summary>
      private const string AsiDataCouplingTypesPrefix = AsiConfiguratorPrefix + ".DataCouplingType.";
      #endregion Private Fields

      #region Public Fields
      public const string None = AsiDataCouplingTypesPrefix + "None";
      public const string DataCouplingModule = AsiDataCouplingTypesPrefix + "DataCoupling";
      #endregion Public Fields
    }


    public struct PowerSupplyTypes
    {
      #region Private Fields
      /// <summary>
      /// This resolves to "AsiConfigurator.PowerSupplyType.", so Power24V becomes
      /// "AsiConfigurator.PowerSupplyType.Power24V".
      /// </summary>
      private const string PowerSupplyTypesPrefix = AsiConfiguratorPrefix + ".PowerSupplyType.";
      #endregion Private Fields

      #region Public Fields
      public const string None = PowerSupplyTypesPrefix + "None";
      public const string AsiPower = PowerSupplyTypesPrefix + "AsiPower";
      public const string Power24V = PowerSupplyTypesPrefix + "Power24V";
      #endregion Public Fields
    }
    #endregion Nested Types
  }
}
