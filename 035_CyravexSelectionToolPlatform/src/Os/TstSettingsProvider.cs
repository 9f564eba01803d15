/*
 * Builds the settings folder name, using "SelectionTool" when ApplicationName is null or empty.
 */
using Cyravex.Base.Prism.SelectionTool.Helper;

namespace Cyravex.SelectionTool.Platform.Os
{
    public class TstSettingsProvider : Base.Settings.CustomSettingsProvider
    {
        private const string DefaultApplicationName = "SelectionTool";

        protected override string GetFolderName()
        {
            var currentEditionName = EditionHelper.GetCurrentEditionName(null);
            var hasExclusiveSettings = EditionHelper.HasExclusiveSettings(currentEditionName);

            var baseFolderName = (string.IsNullOrEmpty(ApplicationName) ? DefaultApplicationName : ApplicationName);

            // With exclusive settings the edition name is appended, so edition "X" and no
            // ApplicationName give "SelectionTool_X".
            return !hasExclusiveSettings ? baseFolderName : baseFolderName + "_" + currentEditionName;
        }
    }
}
