/*
 * Copies the application's default editor user into the project's properties under the "Editor"
 * key, using SetKeyValue on the property collection.
 */
using Cyravex.Collections.Generic;
using Cyravex.Base.SelectionTool.Settings;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Base.SelectionTool.Helper
{
    public static class AppSettingsHelper
    {
        public static void SetDefaultEditorUser(IAppSettings appSettings, Project project)
        {
            project.Properties.SetKeyValue("Editor", appSettings.DefaultEditorUser);
        }
    }
}
