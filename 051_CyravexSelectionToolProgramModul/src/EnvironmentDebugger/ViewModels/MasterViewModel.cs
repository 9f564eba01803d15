/*
 * Collects a snapshot of the runtime environment for the environment debugger dialog. Refresh
 * rebuilds the whole list each time. Six fixed entries come first: OS, runtime, bitness,
 * application folder and the two cultures. Every process environment variable follows them, sorted
 * by name. Replacing the list as a whole raises one change notification per refresh. The close and
 * cancel commands only raise command signals on the dialog base.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyravex.Base.Windows.Prism;
using Cyravex.Reflection;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.SelectionTool.Program.Modules.EnvironmentDebugger.ViewModels
{
    /// <summary>
    ///     View model of the environment debugger dialog: the environment the program runs in, as
    ///     name and value pairs.
    /// </summary>
    public class MasterViewModel : DialogViewModelBase
    {
        #region Fields

        private IList<KeyValuePair<string, string>> _entries;

        #endregion Fields

        #region Constructors

        public MasterViewModel() : base("Environment-Debugger")
        {
            // Both commands only forward a signal through the dialog base; neither touches the
            // entries.
            this.CloseCommand = new DelegateCommand(() => this.RaiseCommandSignal(CommandSignals.Close));
            this.CancelCommand = new DelegateCommand(() => this.RaiseCommandSignal(CommandSignals.Cancel));
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        ///     The program's own settings first, then the process environment variables by name.
        /// </summary>
        public IList<KeyValuePair<string, string>> Entries
        {
            get { return this._entries; }
            private set
            {
                this._entries = value;
                this.RaisePropertyChanged(() => this.Entries);
            }
        }

        #endregion Properties

        #region Methods

        public override void Refresh()
        {
            base.Refresh();

            var entries = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("OS", Environment.OSVersion.ToString()),
                new KeyValuePair<string, string>("CLR", Environment.Version.ToString()),
                new KeyValuePair<string, string>("64-bit process", Environment.Is64BitProcess.ToString()),
                new KeyValuePair<string, string>("Application folder", AssemblyHelper.GetEntryAssemblyFolder()),
                new KeyValuePair<string, string>("Culture", CultureInfo.CurrentCulture.Name),
                new KeyValuePair<string, string>("UI culture", CultureInfo.CurrentUICulture.Name)
            };
            // Variables are appended after the fixed entries, so names such as Path or TEMP always
            // follow UI culture. OrdinalIgnoreCase sorts "path" and "PATH" side by side,
            // independent of the current culture. The casts expect string keys and values, which
            // is what the environment table holds.
            entries.AddRange(Environment.GetEnvironmentVariables().Cast<DictionaryEntry>()
                                        .Select(variable => new KeyValuePair<string, string>((string)variable.Key, (string)variable.Value))
                                        .OrderBy(variable => variable.Key, StringComparer.OrdinalIgnoreCase));
            // The old list is replaced rather than changed in place, so the setter's change
            // notification fires and bound views reload.
            this.Entries = entries;
        }

        #endregion Methods
    }
}
