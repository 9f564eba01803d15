using System;
using System.Collections.Generic;
using Cyravex.Base.Settings;

namespace IpcPromotionTool.Base.IpcPromotionTool.Settings
{
    public interface IAppSettings : IAppSettingsExtension
    {
        #region Properties

        /// <summary>
        /// This interface offers no setter for the list, so callers add entries through
        /// AddChangeSetRecentFile.
        /// </summary>
        IEnumerable<string> ChangeSetFiles { get; }

        DateTime CopyrightDate { get; }

        string DeploymentPath { get; set; }

        string DeveloperProgramTextTranslationPath { get; }

        string LanguagePreview { get; set; }

        string ProductTextTranslationPath { get; set; }

        string ProgramTextTranslationPath { get; set; }

        #endregion Properties

        #region Methods

        void AddChangeSetRecentFile(string file);

        #endregion Methods

        #region Events

        event Action ChangeSetFilesChanged;

        #endregion Events
    }
}
