/*
 * A contract for reading the global currency and for storing named global settings as strings.
 */
namespace IpcPromotionTool.Base.IpcPromotionTool.GlobalSettings
{
    public interface IGlobaleSettingsService
    {
        string GetGlobalCurrency();
        void SaveGlobalSetting(string settingName, string settingValue);
    }
}
