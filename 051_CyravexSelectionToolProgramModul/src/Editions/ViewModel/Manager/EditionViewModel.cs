/*
 * Wraps one EditionInfo for the manager list and derives its display flags from that info. Copy
 * and edit need an editable edition without a load error. Delete needs only an editable edition.
 * Export and shortcut need only the absence of a load error. IsActive compares against the app
 * settings on every read, and an empty name marks the entry that stands for running with no
 * edition.
 */
using System;
using Cyravex.Base.SelectionTool.Settings;
using Cyravex.Base.Prism.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Services.Editions;
using Cyravex.IO.Zip;
using Cyravex.SelectionTool.Program.Modules.Editions.Views.Manager;
using Cyravex.Text;
using Cyravex.Windows.Prism;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.ServiceLocation;
using Microsoft.Practices.Prism.Commands;
using Environment = System.Environment;
using MessageBox = System.Windows.MessageBox;

namespace Cyravex.SelectionTool.Program.Modules.Editions.ViewModel.Manager
{
    public class EditionViewModel : ViewModelBase
    {
        private readonly EditionInfo _editionInfo;
        private readonly IEditionsService _editionsService;

        #region Constructors

        public EditionViewModel(IEditionsService editionsService
          , EditionInfo editionInfo)
        {
            _editionsService = editionsService;
            _editionInfo = editionInfo;
        }

        #endregion Constructors

        #region Properties

        public bool IsActive
        {
            // Read from the settings on each access rather than cached, so it reflects edition
            // switches made elsewhere.
            get { return ServiceLocator.Current.GetInstance<IAppSettings>().ActualEdition == _editionInfo.Name; }
            set
            {
                // Only a switch from inactive to active calls the service. Setting false, or
                // setting true on the active entry, changes nothing.
                if (!IsActive && value)
                    ServiceLocator.Current.GetInstance<IEditionsService>()
                                  .SetActualEdition(_editionInfo.Name, ChangeEditionReason.EditionsManager);

                // PropertyChanged is raised even when nothing changed, so a bound control reads
                // the getter again. For example, after an attempt to set the active entry to
                // false, the control returns to true.
                RaisePropertyChanged(() => IsActive);
            }
        }

        public bool IsCopyEnabled { get { return !_editionInfo.IsLoadError && _editionInfo.IsEditable; } }
        public bool IsDeleteEnabled { get { return _editionInfo.IsEditable; } }
        public bool IsEditEnabled { get { return !_editionInfo.IsLoadError && _editionInfo.IsEditable; } }
        /// <summary>
        /// The edition can only be chosen when the service currently allows switching editions and
        /// this edition loaded without error.
        /// </summary>
        public bool IsEditionEnabled { get { return _editionsService.CanChangeEdition && !_editionInfo.IsLoadError; } }
        public bool IsExportEnabled { get { return !_editionInfo.IsLoadError; } }
        public bool IsLoadError { get { return _editionInfo.IsLoadError; } }
        public bool IsNoEdition { get { return _editionInfo.Name == ""; } }
        public bool IsShortcutEnabled { get { return !_editionInfo.IsLoadError; } }
        public string Name { get { return _editionInfo.Name; } }

        public string NameForUser
        {
            get
            {
                // The empty-name entry is shown with the localized "no edition" text instead of a
                // blank name.
                return _editionInfo.Name != ""
                  ? _editionInfo.Name
                  : ServiceLocator.Current.GetInstance<ITextProvider<string>>()
                    .GetText("Editions.NoEdition");
            }
        }

        #endregion Properties
    }
}
