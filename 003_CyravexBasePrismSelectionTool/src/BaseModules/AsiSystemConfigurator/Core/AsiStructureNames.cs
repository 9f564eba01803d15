/*
 * Collects the string names of Asi configurator structure entries: slave count, slave Mlfb, slave
 * accessories and the slaves list, master, power supply, data coupling and an error message. Each
 * value is identical to its member name.
 */
namespace Cyravex.Base.Prism.SelectionTool.BaseModules.AsiSystemConfigurator.Core
{
  internal struct AsiStructureNames
  {
    #region Public Fields
    public const string SlaveCount = "SlaveCount";
    public const string SlaveMlfb = "SlaveMlfb";
    public const string SlaveAccessoryList = "SlaveAccessoryList";
    public const string SlaveAccessoryMlfb = "SlaveAccessoryMlfb";
    public const string Slaves = "Slaves";
    public const string AsiPowerSupplyType = "AsiPowerSupplyType";
    public const string AsiDataCouplingType = "AsiDataCouplingType";
    public const string AsiMasterMlfb = "AsiMasterMlfb";
    public const string AsiMasterDeviceType = "AsiMasterDeviceType";
    public const string AsiDataDecouplingMlfb = "AsiDataDecouplingMlfb";
    public const string AsiPowerSupplyMlfb = "AsiPowerSupplyMlfb";
    public const string ErrorMessage = "ErrorMessage";
    #endregion Public Fields
  }
}
