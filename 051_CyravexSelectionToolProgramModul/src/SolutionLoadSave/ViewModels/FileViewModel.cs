/*
 * Wraps a ServerFile for display, exposing its name, lock state and last-write time formatted with
 * the current culture of a locale component. The constructor requires a file, and Dispose clears
 * both references; afterwards the null-conditional properties return null or false instead of
 * throwing.
 */
using System;

using Cyravex.Base.Locale;
using Cyravex.Base.ValueObjects;
using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.Program.Modules.SolutionLoadSave.ViewModels
{
    public class FileViewModel : ViewModelBase
    {
        // Fields

        private ILocaleAppComponent _localeAppComponent;
        private ServerFile          _serverFile;

        // Constructors

        public FileViewModel(ServerFile serverFile, ILocaleAppComponent localeAppComponent)
        {
            if (serverFile == null)
            {
                throw new ArgumentNullException("serverFile");
            }
            this._serverFile = serverFile;
            // The locale component is not checked for null, but LastWriteTimeText dereferences it
            // whenever a file is held.
            this._localeAppComponent = localeAppComponent;
        }

        // Properties

        public Boolean IsLocked
        {
            get
            {
                return this._serverFile?.Status == FileStatus.Locked;
            }
        }

        /// <summary>
        /// True from construction until Dispose clears the file.
        /// </summary>
        internal Boolean IsServerFile
        {
            get
            {
                return this._serverFile != null;
            }
        }

        public String LastWriteTimeText
        {
            get
            {
                // Because the null-conditional stops at a null file, the locale component is only
                // read while a file is held.
                return this._serverFile?.LastWriteTime.ToString(this._localeAppComponent.CurrentCulture.DateTimeFormat);
            }
        }

        public String Name
        {
            get
            {
                return this._serverFile?.Name;
            }
        }

        internal ServerFile File
        {
            get
            {
                return this._serverFile;
            }
        }

        // Methods

        public override void Dispose()
        {
            base.Dispose();
            this._serverFile = null;
            this._localeAppComponent = null;
        }
    }
}
